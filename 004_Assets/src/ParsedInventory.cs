/*
 * Inventory split into regiment-upgrade entries and consumable entries, each an id with an amount.
 */
using System.Collections.Generic;

public class ParsedInventory
{
	public List<ParsedRegimentUpgradeInventory> regimentUpgrades;

	public List<ParsedConsumableInventory> consumables;
}
