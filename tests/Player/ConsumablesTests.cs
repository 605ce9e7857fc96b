using Xunit;

namespace Tests.Player
{
    // From the start: from the barracks, a regiment's consumables popup applies an xp potion of the player's
    // inventory to the regiment: its price is paid, its xp goes to the regiment (the popup's and the barracks' xp) and
    // one potion fewer is left in the inventory's consumables tab.
    public class ConsumablesTests
    {
        const string Root = "UIRoot2D(Clone)/RootPanel/";

        [Fact]
        public void AppliesAnXpPotionToARegiment()
        {
            string screen = PlayerRun.Play(
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Barracks_Button",
                "click " + Root + "RegimentGrid_Panel(Clone)/Grid/Regiment_Grid_Portrait_Widget_*/PortraitContainer/grid_GUA_1",
                "click " + Root + "Barracks_Panel(Clone)/ConsumablesButton",
                "click " + Root + "Consumable_PopupWidget_*/ApplyButton", "frames 30", "show",
                "click " + Root + "Consumable_PopupWidget_*/CloseButton",
                "click " + Root + "NavigationRoot_Panel(Clone)/InventoryButton",
                "click " + Root + "Inventory_Panel(Clone)/Tabs/Consumables");

            // The first popup line splits the screen, so the 0/100 check can only be met by
            // screens shown before the potion was applied.
            int applied = screen.IndexOf("Consumable_PopupWidget_");
            Assert.True(applied > 0);
            string before = screen.Substring(0, applied), after = screen.Substring(applied);
            Assert.Matches("UnitStatsHeaderWidget_\\d+/RegimentXP \"0/100\"", before);
            Assert.Matches("Consumable_PopupWidget_\\d+/ConsumableName \"xp_potion_1_title\"", after);
            Assert.Matches("Consumable_PopupWidget_\\d+/ApplyButton/Cost \"10\"", after);
            // 50 of 100: the regiment starts at 0 xp, so the potion gives 50. The colour tags wrap
            // only the current value, and their brackets are escaped because Assert.Matches takes
            // a regex.
            Assert.Matches("Consumable_PopupWidget_\\d+/Regiment/XpText \"\\[ffffff\\]50\\[-\\]/100\"", after);
            Assert.Matches("UnitStatsHeaderWidget_\\d+/RegimentXP \"50/100\"", after);
            // 490 is the 500 starting gold less the potion's price of 10.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"490\"", after);
            Assert.Matches("Inventory_Panel\\(Clone\\)/Table/ConsumablesCell_\\d+/ConsumableWidget_\\d+/Amount \"2\"", after);
        }
    }
}
