/// <summary>
/// A parsed shop chest precondition validity that also carries the shop item's cost.
/// </summary>
public class ParsedShopItemAvailability : ParsedShopChestPreconditionValidity
{
	public ParsedShopConfigCost cost;
}
