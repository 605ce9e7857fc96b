/// <summary>
/// Province definition: id, unlock time defaulting to -1, type defaulting to "PVE", cost, continent
/// and a rewards array that starts empty.
/// </summary>
public class ParsedProvinceData
{
	public string id = string.Empty;

	public int unlockTime = -1;

	public string provinceType = "PVE";

	public ParsedShopConfigCost cost;

	public string continentId = string.Empty;

	public ParsedReward[] rewards = new ParsedReward[0];
}
