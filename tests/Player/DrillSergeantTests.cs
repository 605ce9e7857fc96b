using Xunit;

namespace Tests.Player
{
    // Job 6 from the start: the drill sergeant shows the regiment's stats and its upgrade set; training the set's card
    // pays its price and adds its hit points to the regiment's; finishing the set adds its completion bonus (armour).
    public class DrillSergeantTests
    {
        const string Root = "UIRoot2D(Clone)/RootPanel/";

        [Fact]
        public void TrainsAnUpgradeAndFinishesItsSet()
        {
            string screen = PlayerRun.Play(
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/DrillSgtButton",
                "click " + Root + "DrillSgt_Panel(Clone)/UpgradeCardSets/TrainingCard_Set_Widget_46/Expanded/Items/TrainingCardItem_0/TrainingCardPortrait_48",
                "click " + Root + "TrainingCard_Popup_Widget_49/ButtonWidget/UpgradeButton",
                "click " + Root + "DrillSgt_Panel(Clone)/UpgradeCardSets/TrainingCard_Set_Widget_46/Expanded/FinishButton",
                "click " + Root + "TrainingCard_Set_Rewards_Screen_52/AcceptButton");

            Assert.Contains("UpgradeCardSets/TrainingCard_Set_Widget_46/Name \"set_1_title\"", screen);
            Assert.Contains("Hitpoints/StatWidget_9/Value \"[3F3934]120[-]\"", screen);
            Assert.Contains("TrainingCard_Popup_Widget_49/Title \"upgrade_1_title\"", screen);
            Assert.Contains("TrainingCard_Popup_Widget_49/RegimentStats/Value \"+10\"", screen);
            Assert.Contains("TrainingCard_Popup_Widget_49/ButtonWidget/UpgradeButton/Cost \"50\"", screen);
            string last = screen.Substring(screen.LastIndexOf("TrainingCard_Popup_Widget_49/CloseButton"));
            Assert.Contains("Hitpoints/StatWidget_9/Value \"[3F3934]130[-]\"", last);
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"450\"", last);
            Assert.Contains("TrainingCard_Set_Widget_46/Expanded/FinishButton [click]", last);
            Assert.Contains("TrainingCard_Set_Rewards_Screen_52/SetName \"set_1_title\"", last);
            string bonus = screen.Substring(screen.LastIndexOf("TrainingCard_Set_Rewards_Screen_52/AcceptButton"));
            Assert.Contains("DefenseRating/StatWidget_11/Value \"[3F3934]6[-]\"", bonus);
        }
    }
}
