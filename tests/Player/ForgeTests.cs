/*
 * Drives the player client with scripts of frame waits and clicks on scene paths, then checks the
 * returned screen text, which lists paths followed by their quoted labels. The asterisks in click
 * paths sit where the regex assertions expect numbered name parts.
 */
using Xunit;

namespace Tests.Player
{
    // From the start: the inventory's items and training cards tabs with an item's details; the forge shows an
    // equipped item's upgrade (its level, stats before and after, its price), and an unequipped one's from its own
    // inventory; a training card sold from the inventory leaves it and pays its sell value; an equipped item forged to its next level (the price paid in gold, its timer
    // running) and finished at once with hard currency; an item sold from the inventory leaves it and pays its price.
    public class ForgeTests
    {
        /// <summary>
        /// Every click names a full path from the UI root, built from these prefixes.
        /// </summary>
        const string Root = "UIRoot2D(Clone)/RootPanel/";
        const string Inventory = Root + "Inventory_Panel(Clone)/";
        const string Forge = Root + "Forge_Panel(Clone)/";

        [Fact]
        public void ShowsTheInventoryAndAnItemsUpgradeInTheForge()
        {
            // Waits 300 frames for start-up, opens the inventory and the level 1 sword, switches
            // to the training cards tab, then equips the sword on the GUA_1 regiment in the
            // barracks and selects it in the forge.
            string screen = PlayerRun.Play(
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/InventoryButton",
                "click " + Inventory + "Table/ItemsCell_*/ItemSlotWidget_sword_1_Level_1",
                "click " + Inventory + "Tabs/Upgrades",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Barracks_Button",
                "click " + Root + "RegimentGrid_Panel(Clone)/Grid/Regiment_Grid_Portrait_Widget_*/PortraitContainer/grid_GUA_1",
                "click " + Root + "Barracks_Panel(Clone)/Items/Weapon/ItemSlotWidget_Weapon",
                "click " + Root + "Barracks_UnitItems_Panel(Clone)/ScrollView/ItemEquipWidget_sword_1_Level_1/EquipContainer/EquipButton",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Forge_Button",
                "click " + Forge + "ScrollView/RegimentWithItemsWidget_*/Items/Weapon/ItemSlotWidget_Weapon");

            Assert.Contains(Inventory + "Details/Name \"sword_1_title\"", screen);
            Assert.Contains(Inventory + "Details/Level \"Level 1\"", screen);
            Assert.Contains(Inventory + "Details/Stat/Value \"2\"", screen);
            // The cell and portrait numbers vary, so a regex checks the training card's x1 count.
            Assert.Matches("Table/UpgradesCell_\\d+/TrainingCardPortrait_\\d+/CountFrame/CountLabel \"x1\"", screen);
            Assert.Contains(Forge + "ItemSelected/Details/Name \"sword_1_title\"", screen);
            Assert.Contains(Forge + "ItemSelected/Details/CurrentStat/Value \"2\"", screen);
            // Forging raises the stat from 2 to 4, with the new value shown inside the label's
            // markup tags, at a price of 50.
            Assert.Contains(Forge + "ItemSelected/Details/StatAfter/Value \"[3f3934]4[-]\"", screen);
            Assert.Contains(Forge + "ItemSelected/UpgradeConfirmation/Upgrade/Cost \"50\"", screen);
        }

        [Fact]
        public void ShowsAnUnequippedItemsUpgradeFromTheForgesInventory()
        {
            string screen = PlayerRun.Play(
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Forge_Button",
                "click " + Forge + "ScrollView/ItemsCell_*/ItemSlotWidget_sword_1_Level_1");

            // Without equipping anything, the sword is picked from the forge's own item cells and
            // shows the same price.
            Assert.Contains(Forge + "ItemSelected/Details/Name \"sword_1_title\"", screen);
            Assert.Contains(Forge + "ItemSelected/UpgradeConfirmation/Upgrade/Cost \"50\"", screen);
        }

        [Fact]
        public void ForgesAnItemAndFinishesItInstantly()
        {
            // Forges the equipped sword, waits 60 frames, pays for the instant finish, waits again
            // and reselects the weapon.
            string screen = PlayerRun.Play(
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Barracks_Button",
                "click " + Root + "RegimentGrid_Panel(Clone)/Grid/Regiment_Grid_Portrait_Widget_*/PortraitContainer/grid_GUA_1",
                "click " + Root + "Barracks_Panel(Clone)/Items/Weapon/ItemSlotWidget_Weapon",
                "click " + Root + "Barracks_UnitItems_Panel(Clone)/ScrollView/ItemEquipWidget_sword_1_Level_1/EquipContainer/EquipButton",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Forge_Button",
                "click " + Forge + "ScrollView/RegimentWithItemsWidget_*/Items/Weapon/ItemSlotWidget_Weapon",
                "click " + Forge + "ItemSelected/UpgradeConfirmation/Upgrade",
                "frames 60",
                "click " + Root + "ForgingProgress_Panel(Clone)/InstaFinishButton",
                "click " + Root + "InstaFinish_PopupWidget_*/ConfirmCostButton",
                "frames 60",
                "click " + Forge + "ScrollView/RegimentWithItemsWidget_*/Items/Weapon/ItemSlotWidget_Weapon");

            // Taking the text from the last selection of the forged item leaves only the screen
            // after the finish; if the path is absent, LastIndexOf returns -1 and Substring
            // throws.
            string forged = screen.Substring(screen.LastIndexOf(Forge + "ItemSelected/Details/Icon/"));
            // Sixty frames into forging, the timer reads between 50 and 59 seconds and finishing
            // costs 1.
            Assert.Matches("ForgingProgress_Panel\\(Clone\\)/TimeLeft \"00:00:5\\d\"", screen);
            Assert.Contains(Root + "ForgingProgress_Panel(Clone)/InstaFinishButton/FinishCost \"1\"", screen);
            // Gold falls from the 500 that the other tests start with to 450, after the forging
            // price of 50.
            Assert.Contains(Root + "NavigationRoot_Panel(Clone)/Resource2/Value \"450\"", screen);
            // In the final screen the sword is at level 2 with stat 4, Resource3 reads 19 after
            // the finish cost of 1, and the progress panel is gone.
            Assert.Contains(Forge + "ItemSelected/Details/Icon/ItemSlotWidget_sword_1_Level_2", forged);
            Assert.Contains(Forge + "ItemSelected/Details/CurrentStat/Value \"4\"", forged);
            Assert.Contains(Root + "NavigationRoot_Panel(Clone)/Resource3/Value \"19\"", forged);
            Assert.DoesNotContain("ForgingProgress_Panel", forged);
        }

        [Fact]
        public void SellsATrainingCardForItsValue()
        {
            // Opens the training cards tab, selects a card, sells it, confirms, and waits 60
            // frames before the final show.
            string screen = PlayerRun.Play(
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/InventoryButton",
                "click " + Inventory + "Tabs/Upgrades",
                "click " + Inventory + "Table/UpgradesCell_*/TrainingCardPortrait_*",
                "click " + Inventory + "Details/Sell",
                "click " + Root + "Sell_PopupWidget_*/ConfirmButton",
                "frames 60",
                "show");

            string sold = screen.Substring(screen.LastIndexOf("/Sell_PopupWidget_"));
            // The details and the popup both price the card at 20, while gold stands at 500.
            Assert.Contains(Inventory + "Details/Sell/Cost \"20\"", screen);
            Assert.Matches("Sell_PopupWidget_\\d+/WidgetPosition/SellObjectPopupContentWidget_\\d+/CostAnchor/CostWidget_\\d+/Cost \"20\"", screen);
            Assert.Contains(Root + "NavigationRoot_Panel(Clone)/Resource2/Value \"500\"", screen);
            // After the sale the tab shows its empty label, no card cells remain, and gold is 520:
            // the 500 plus the card's 20.
            Assert.Contains(Inventory + "ComingSoon \"Inventory_Empty_Upgrades\"", sold);
            Assert.DoesNotContain("UpgradesCell_", sold);
            Assert.Contains(Root + "NavigationRoot_Panel(Clone)/Resource2/Value \"520\"", sold);
        }

        // A sword forged to level 2 (the new player's, in a copy of the stand-in's data) sells for the config's crafting
        // factor (1) of what forging it cost (50 gold at level 1).
        [Fact]
        public void SellsAnItemForItsPrice()
        {
            // The level is edited in the copied user data before the run, so the inventory lists
            // the sword at level 2.
            string screen = PlayerRun.PlayOnData(data => PlayerRun.Edit(data, "user.json", user => user["itemStates"]["item_1"]["level"] = 2),
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/InventoryButton",
                "click " + Inventory + "Table/ItemsCell_*/ItemSlotWidget_sword_1_Level_2",
                "click " + Inventory + "Details/Sell",
                "click " + Root + "Sell_PopupWidget_*/ConfirmButton",
                "frames 60",
                "show");

            string sold = screen.Substring(screen.LastIndexOf("/Sell_PopupWidget_"));
            // The sale price is 50 in both the details and the popup, with gold at 500 beforehand.
            Assert.Contains(Inventory + "Details/Sell/Cost \"50\"", screen);
            Assert.Matches("Sell_PopupWidget_\\d+/WidgetPosition/SellObjectPopupContentWidget_\\d+/CostAnchor/CostWidget_\\d+/Cost \"50\"", screen);
            Assert.Contains(Root + "NavigationRoot_Panel(Clone)/Resource2/Value \"500\"", screen);
            // Afterwards no sword slot is left, the banner's slot remains, and gold is 550 = 500 +
            // 50.
            Assert.DoesNotContain("ItemSlotWidget_sword_1", sold);
            Assert.Contains("ItemSlotWidget_banner_1_Level_1", sold);
            Assert.Contains(Root + "NavigationRoot_Panel(Clone)/Resource2/Value \"550\"", sold);
        }
    }
}
