/// <summary>
/// Point of interest config with snake_case fields for shire, art, type and a mission flag.
/// </summary>
public class ParsedPointOfInterestConfig
{
	public string id;
	public string shire_id;
	public string art_id;
	public string type;
	public bool has_mission;
}
