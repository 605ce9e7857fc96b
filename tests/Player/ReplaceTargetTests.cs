using Xunit;

namespace Tests.Player
{
    // From the start: a shire's mission whose target can be replaced (the stand-in's "replace-target" player: its
    // mission has a replacement time) shows the replace button with its price in the briefing; confirmed in the
    // replacement popup, the player pays the diamonds and the briefing shows the mission's new enemy (its next army).
    public class ReplaceTargetTests
    {
        const string Root = "UIRoot2D(Clone)/RootPanel/";

        [Fact]
        public void ReplacesTheMissionsTargetForItsPrice()
        {
            // Clicking the portrait opens the enemy's tooltip, and clicking the title closes it.
            // This prints the old enemy before the replacement and the new one after it.
            string screen = PlayerRun.PlayAs("replace-target", "frames 300",
                "click Map_Continent_01_01/shire_1_Mesh/shire_1_Collision",
                "click " + Root + "BattleBriefing_*/Enemies/RegimentPortrait_*",
                "click " + Root + "BattleBriefing_*/Title",
                "click " + Root + "BattleBriefing_*/Replace/ReplaceButton",
                "click " + Root + "ReplaceTargetPopupWidget_*/ConfirmCostButton", "frames 60",
                "click " + Root + "BattleBriefing_*/Enemies/RegimentPortrait_*");

            // The split is at the last print of the popup, so after starts at the replacement.
            int replaced = screen.LastIndexOf("ReplaceTargetPopupWidget_");
            Assert.True(replaced > 0);
            string before = screen.Substring(0, replaced), after = screen.Substring(replaced);
            Assert.Matches("BattleBriefing_Multiple_Widget_\\d+/Replace/ReplaceButton/WithCost/Cost \"5\"", before);
            Assert.Matches("BattleBriefing_Unit_Tooltip_Down_\\d+/Species \"regiment_1_title\"", before);
            Assert.Matches("ReplaceTargetPopupWidget_\\d+/ConfirmCostButton/Cost \"5\"", before);
            // 20 diamonds before, minus the price of 5, gives the 15 asserted after.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource3/Value \"20\"", before);
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource3/Value \"15\"", after);
            Assert.Matches("BattleBriefing_Unit_Tooltip_Down_\\d+/Species \"regiment_2_title\"", after);
            // After the replacement, the old enemy must be gone from every printed briefing.
            Assert.DoesNotContain("regiment_1_title", after);
            Assert.DoesNotContain("NiceExceptions", screen);
        }
    }
}
