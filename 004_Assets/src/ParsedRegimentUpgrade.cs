/// <summary>
/// Upgrade definition: id, type, quality, duration defaulting to -1, art, tags starting empty,
/// cost, revenue and effect details.
/// </summary>
public class ParsedRegimentUpgrade
{
	public string id = string.Empty;

	public string upgradeType = string.Empty;

	public string quality = string.Empty;

	public int duration = -1;

	public string artId = string.Empty;

	public string[] tags = new string[0];

	public ParsedShopConfigCost cost;

	public ParsedShopConfigCost revenue;

	public ParsedRegimentUpgradeDetails details;
}
