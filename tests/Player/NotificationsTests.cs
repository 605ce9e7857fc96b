using Xunit;

namespace Tests.Player
{
    // From the start: a pending action from the stand-in (a daily login reward) is shown at the world map's entry,
    // and leaving its popup without the collect button still claims it: the popup goes and the reward comes in once.
    // A province explored, then the game quit: its local notification is scheduled for the exploration's end.
    public class NotificationsTests
    {
        [Fact]
        public void APendingActionIsClaimedWhenItsPopupIsLeft()
        {
            // The "daily-login" variant gives the new player a pending daily login reward.
            string screen = PlayerRun.PlayAs("daily-login", "frames 300", "show",
                "click UIRoot2D(Clone)/RootPanel/NavigationRoot_Panel(Clone)/Nav_Map_Button", "frames 60", "show");

            Assert.Contains("DailyLogin_Panel(Clone)/Selected/CollectButton [click]", screen);
            // The last click print is the world map shown after the popup was left.
            string afterLeaving = screen.Substring(screen.LastIndexOf("ProvinceExploration_1/Button [click]"));
            Assert.DoesNotContain("DailyLogin_Panel", afterLeaving);
            // 500 gold plus the reward gives 600. A reward claimed twice would show more.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"600\"", afterLeaving);
        }

        [Fact]
        public void AnExplorationsNotificationIsScheduledOnQuitting()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/ProvinceExploration_1/Button",
                "click UIRoot2D(Clone)/RootPanel/Exploration_PopupWidget_*/Explore");

            // The exploration runs 600 s. Anything from 590 s is accepted, since time passes
            // before quitting.
            Assert.Matches("Etcetera: notification \\d+ scheduled in (59\\d|600)s: Province explored", screen);
        }
    }
}
