/// <summary>
/// A cost as resource name and amount, with a substitutable flag.
/// </summary>
public class ParsedShopConfigCost
{
	public bool substitutable;

	public string resource;

	public int amount;
}
