/// <summary>
/// Tutorial definition: id, integer priority and a class name string.
/// </summary>
public class ParsedTutorialConfig
{
	public string id = string.Empty;

	public int priority;

	public string className = string.Empty;
}
