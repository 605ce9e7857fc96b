using Xunit;

namespace Tests.Player
{
    // Job 14 from the start: a pending action from the stand-in (a daily login reward) is shown at the world map's entry,
    // and leaving its popup without the collect button still claims it: the popup goes and the reward comes in once.
    public class NotificationsTests
    {
        [Fact]
        public void APendingActionIsClaimedWhenItsPopupIsLeft()
        {
            string screen = PlayerRun.PlayAs("daily-login", "frames 300", "show",
                "click UIRoot2D(Clone)/RootPanel/NavigationRoot_Panel(Clone)/Nav_Map_Button", "frames 60", "show");

            Assert.Contains("DailyLogin_Panel(Clone)/Selected/CollectButton [click]", screen);
            string afterLeaving = screen.Substring(screen.LastIndexOf("ProvinceExploration_1/Button [click]"));
            Assert.DoesNotContain("DailyLogin_Panel", afterLeaving);
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"600\"", afterLeaving);
        }
    }
}
