/// <summary>
/// Holds the merchant's regeneration cost as resource, amount and substitutable flag.
/// </summary>
public class ParsedMerchantTransientState
{
	public ParsedShopConfigCost regenerationCost;
}
