/// <summary>
/// One entry of an upgrade set: id, upgrade id and state string.
/// </summary>
public class ParsedRegimentUpgradeSetItem
{
	public string id = string.Empty;
	public string upgradeId = string.Empty;
	public string state = string.Empty;
}
