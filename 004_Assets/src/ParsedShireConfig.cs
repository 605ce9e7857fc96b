/// <summary>
/// Static shire definition linking its id to type, province, art and continent ids.
/// </summary>
public class ParsedShireConfig
{
	public string id = string.Empty;

	public string shireType = string.Empty;

	public string provinceId = string.Empty;

	public string artId = string.Empty;

	public string continentId = string.Empty;
}
