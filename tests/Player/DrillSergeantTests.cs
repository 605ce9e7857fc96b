/*
 * Runs one scripted session through the drill sergeant and checks the text dump it returns. The
 * first checks may match anywhere in the dump. The later ones search only past the upgrade popup's
 * last cost line and past the rewards screen's set name, so the raised values count only when they
 * follow those actions.
 */
using Xunit;

namespace Tests.Player
{
    // From the start: the drill sergeant shows the regiment's stats and its upgrade set; training the set's card
    // pays its price and adds its hit points to the regiment's; finishing the set adds its completion bonus (armour).
    public class DrillSergeantTests
    {
        const string Root = "UIRoot2D(Clone)/RootPanel/";

        [Fact]
        public void TrainsAnUpgradeAndFinishesItsSet()
        {
            string screen = PlayerRun.Play(
                "frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_DrillSgt_Button",
                "click " + Root + "DrillSgt_Panel(Clone)/UpgradeCardSets/TrainingCard_Set_Widget_*/Expanded/Items/TrainingCardItem_0/TrainingCardPortrait_*",
                "click " + Root + "TrainingCard_Popup_Widget_*/ButtonWidget/UpgradeButton",
                "click " + Root + "DrillSgt_Panel(Clone)/UpgradeCardSets/TrainingCard_Set_Widget_*/Expanded/FinishButton",
                "click " + Root + "TrainingCard_Set_Rewards_Screen_*/AcceptButton");

            Assert.Matches("UpgradeCardSets/TrainingCard_Set_Widget_\\d+/Name \"set_1_title\"", screen);
            // The value is wrapped in a colour tag, so its brackets are escaped; 120 is the hit
            // points before training.
            Assert.Matches("Hitpoints/StatWidget_\\d+/Value \"\\[3F3934\\]120\\[-\\]\"", screen);
            Assert.Matches("TrainingCard_Popup_Widget_\\d+/Title \"upgrade_1_title\"", screen);
            Assert.Matches("TrainingCard_Popup_Widget_\\d+/RegimentStats/Value \"\\+10\"", screen);
            Assert.Matches("TrainingCard_Popup_Widget_\\d+/ButtonWidget/UpgradeButton/Cost \"50\"", screen);
            // Cut from the upgrade popup's last cost line, so the 130 below is 120 plus the card's
            // +10, and gold reads 450 after the price of 50 is paid.
            string last = screen.Substring(screen.LastIndexOf("/ButtonWidget/UpgradeButton/Cost"));
            Assert.Matches("Hitpoints/StatWidget_\\d+/Value \"\\[3F3934\\]130\\[-\\]\"", last);
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"450\"", last);
            Assert.Matches("TrainingCard_Set_Widget_\\d+/Expanded/FinishButton \\[click\\]", last);
            Assert.Matches("TrainingCard_Set_Rewards_Screen_\\d+/SetName \"set_1_title\"", last);
            // Past the rewards screen's set name, the armour rating reads 6 once the completion
            // bonus is applied.
            string bonus = screen.Substring(screen.LastIndexOf("/SetName \"set_1_title\""));
            Assert.Matches("DefenseRating/StatWidget_\\d+/Value \"\\[3F3934\\]6\\[-\\]\"", bonus);
        }
    }
}
