/// <summary>
/// Chest purchase rules: an unlock flag, a validity window and maxPurchases defaulting to -1.
/// </summary>
public class ParsedShopChestPreconditions
{
	public bool needsUnlock;

	public ParsedShopChestPreconditionValidity validity;

	public int maxPurchases = -1;
}
