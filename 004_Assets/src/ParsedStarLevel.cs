/// <summary>
/// A star level with its cost and upgrade ids, empty by default.
/// </summary>
public class ParsedStarLevel
{
	public int starLevel;

	public ParsedShopConfigCost cost;

	public string[] upgrades = new string[0];
}
