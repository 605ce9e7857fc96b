/*
 * Extends the inventory shape with lists of removed regiment-upgrade ids and removed consumable
 * ids.
 */
using System.Collections.Generic;

public class ParsedInventoryDiff : ParsedInventory
{
	public List<string> removedRegimentUpgrades;

	public List<string> removedConsumables;
}
