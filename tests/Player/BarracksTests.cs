using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Player
{
    // From the start: the barracks' regiment grid, a regiment's stats, abilities and items; equipping an item
    // from the inventory raises the regiment's attack, and the regiment chosen again loads its model with the item's
    // weapon; promoting it pays the promotion's price; a locked regiment is unlocked with gold.
    public class BarracksTests
    {
        /// <summary>
        /// Path prefixes of the UI objects; each ends with a slash so a child's name follows
        /// directly.
        /// </summary>
        const string Root = "UIRoot2D(Clone)/RootPanel/";
        const string Barracks = Root + "Barracks_Panel(Clone)/";

        [Fact]
        public void EquipsAnItemAndPromotesTheRegiment()
        {
            // The regiment is chosen a second time after equipping so that its model loads with
            // the item's weapon before it is promoted.
            string screen = PlayerRun.Play(
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Barracks_Button",
                "click " + Root + "RegimentGrid_Panel(Clone)/Grid/Regiment_Grid_Portrait_Widget_*/PortraitContainer/grid_GUA_1",
                "click " + Barracks + "Items/Weapon/ItemSlotWidget_Weapon",
                "click " + Root + "Barracks_UnitItems_Panel(Clone)/ScrollView/ItemEquipWidget_sword_1_Level_1/EquipContainer/EquipButton",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Barracks_Button",
                "click " + Root + "RegimentGrid_Panel(Clone)/Grid/Regiment_Grid_Portrait_Widget_*/PortraitContainer/grid_GUA_1",
                "click " + Barracks + "Items/Weapon/ItemSlotWidget_Weapon",
                "click " + Barracks + "PromoteButton",
                "click " + Root + "Regiment_Promotion_Rewards_Screen(Clone)/ConfirmButton");

            Assert.Contains("RegimentGrid_Panel(Clone)/Title \"RegimentGrid_Title_ArmyCamp\"", screen);
            Assert.Matches("Abilities/Slot1/AbilityWidget_\\d+/Title \"PushBack_title\"", screen);
            // Before equipping, the empty weapon slot says an item could be equipped.
            Assert.Contains("NoItemEquippedLabel \"ItemSlot_Weapon_Empty_With_Equippable_Description\"", screen);
            Assert.Contains("Barracks_UnitItems_Panel(Clone)/EquippedItem/ItemEquipWidget_sword_1_Level_1/Title \"sword_1_title\"", screen);
            // Only the screen after the promotion's confirmation holds the new attack rating and
            // gold.
            string last = screen.Substring(screen.LastIndexOf("Regiment_Promotion_Rewards_Screen(Clone)/ConfirmButton"));
            // The attack rating is wrapped in colour markup; after the equipped item it reads 2.
            Assert.Matches("AttackRating/StatWidget_\\d+/Value \"\\[3F3934\\]2\\[-\\]\"", last);
            // The 500 gold of the start, less the promotion's price, leave 400.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"400\"", last);
            Assert.DoesNotContain("NiceExceptions", screen);
        }

        // A wounded regiment (the stand-in's "wounded" player: its recovery runs for years) offers the barracks'
        // recover all button; confirming its instant finish pays the recovery's price in hard currency and the regiment
        // is ready again (the button gone).
        [Fact]
        public void RecoversAWoundedRegiment()
        {
            string screen = PlayerRun.PlayAs("wounded",
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Barracks_Button",
                "click " + Root + "RegimentGrid_Panel(Clone)/Grid/Regiment_Grid_Portrait_Widget_*/PortraitContainer/grid_GUA_1",
                "click " + Barracks + "RecoverAll",
                "click " + Root + "InstaFinish_PopupWidget_*/ConfirmCostButton", "frames 30", "show");

            Assert.Contains(Barracks + "RecoverAll/Label \"Barracks_RecoverAll\"", screen);
            Assert.Matches("InstaFinish_PopupWidget_\\d+/Title \"Barracks_InstaFinish_RecoverAll_Title\"", screen);
            // The instant finish of the recovery costs 200 hard currency.
            Assert.Matches("InstaFinish_PopupWidget_\\d+/ConfirmCostButton/Cost \"200\"", screen);
            // Everything after the last popup is the screen after confirming.
            string last = screen.Substring(screen.LastIndexOf("InstaFinish_PopupWidget_"));
            // With the regiment recovered, the recover all button is gone.
            Assert.DoesNotContain(Barracks + "RecoverAll", last);
            Assert.DoesNotContain("NiceExceptions", last);
            // The hard currency left once the 200 are paid.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource3/Value \"50\"", last);
        }

        // A locked regiment in the grid opens its information popup with its unlock price (its shop item's); unlocking
        // it buys the shop item with gold: the regiment's unlock screen shows and plays its cinematic, and the
        // barracks then hold it.
        [Fact]
        public void UnlocksALockedRegimentWithGold()
        {
            string screen = PlayerRun.Play(
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Barracks_Button",
                "click " + Root + "RegimentGrid_Panel(Clone)/Grid/Regiment_Grid_Portrait_Widget_*/PortraitContainer/grid_GUA_2",
                "click " + Root + "GridInformationPopupWidget_*/Progress/Button", "frames 30",
                "click " + Root + "Regiment_Unlock_Screen_*/CloseButton", "frames 30", "show");

            // The unlock screen must appear; everything before it is the information popup with
            // the price.
            int unlocked = screen.IndexOf("Regiment_Unlock_Screen_");
            Assert.True(unlocked > 0);
            Assert.Matches("GridInformationPopupWidget_\\d+/Progress/Button/Cost \"200\"", screen.Substring(0, unlocked));
            Assert.Matches("Regiment_Unlock_Screen_\\d+/Name \"regiment_2_title\"", screen);
            Assert.Matches("PlayFullScreenMovie: .*GUA_2_Unlock\\.mp4", screen);
            string closed = screen.Substring(screen.LastIndexOf("Regiment_Unlock_Screen_"));
            // After closing the unlock screen the barracks' grid holds the regiment.
            Assert.Contains(Barracks + "RegimentGrid/Grid/Regiment_GUA_2", closed);
            // The 500 gold of the start, less the unlock's 200, leave 300.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"300\"", closed);
        }
    }
}
