/// <summary>
/// Queued province id with its availableAt value, -1 by default.
/// </summary>
public class ParsedProvinceQueue
{
	public string id = string.Empty;

	public int availableAt = -1;
}
