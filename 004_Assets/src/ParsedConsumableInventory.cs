/// <summary>
/// Inventory entry pairing a consumable id with its amount.
/// </summary>
public class ParsedConsumableInventory
{
	public string id;

	public int amount;
}
