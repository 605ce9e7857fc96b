/// <summary>
/// A mission strategy given only by its type string, empty by default.
/// </summary>
public class ParsedStrategy
{
	public string type = string.Empty;
}
