/*
 * Lists the inventory's four tabs, with Items first at value 0.
 */
namespace HeroUI.Inventory.Views
{
    public enum InventoryTab
    {
        Items,
        Upgrades,
        Shards,
        Consumables
    }
}
