using Xunit;

namespace Tests.Player
{
    // From the start: the navigation bar's battle log button shows once the player has an event history
    // (stand-in variant battle-log: one past battle, in shire_1); it opens the battle log, which lists the battle with
    // its description and how long ago it was.
    public class BattleLogTests
    {
        [Fact]
        public void TheBattleLogShowsThePlayersPastBattle()
        {
            // The 30 frames after the click let the battle log open before the screen is shown.
            string screen = PlayerRun.PlayAs("battle-log", "frames 300",
                "click UIRoot2D(Clone)/RootPanel/NavigationRoot_Panel(Clone)/BattleLogButton", "frames 30", "show");

            Assert.Contains("BattleLog_Panel(Clone)/Table/EventLogEntry(Clone)/Description \"EventLog_pve\"", screen);
            // How long ago changes with the clock, so only the form of days and hours is matched.
            Assert.Matches("BattleLog_Panel\\(Clone\\)/Table/EventLogEntry\\(Clone\\)/Time \"\\d+d \\d+h ago\"", screen);
            Assert.DoesNotContain("Exception", screen);
        }
    }
}
