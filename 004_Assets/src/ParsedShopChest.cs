/// <summary>
/// Shop chest entry: art package, an array of costs, purchase preconditions, category, type
/// defaulting to "chest", and world map listings starting empty.
/// </summary>
public class ParsedShopChest
{
	public string id;

	public string artPackage;

	public ParsedShopConfigCost[] cost;

	public ParsedShopChestPreconditions preconditions;

	public string category;

	public string type = "chest";

	public string[] showOnWorldMap = new string[0];
}
