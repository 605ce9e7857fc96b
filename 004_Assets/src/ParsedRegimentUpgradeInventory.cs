/// <summary>
/// Inventory entry pairing a regiment upgrade id with its amount.
/// </summary>
public class ParsedRegimentUpgradeInventory
{
	public string id;

	public int amount;
}
