using Xunit;

namespace Tests.Player
{
    // From the start: a player with a daily login reward pending (the stand-in's "daily-login" player) sees the
    // daily login rewards popup on the world map, its days and rewards; collecting it closes the popup and the day's
    // gold comes in.
    public class DailyLoginTests
    {
        [Fact]
        public void TheDaysRewardIsShownAndCollected()
        {
            string screen = PlayerRun.PlayAs("daily-login", "frames 300", "show",
                "click UIRoot2D(Clone)/RootPanel/DailyLogin_Panel(Clone)/Selected/CollectButton", "frames 60", "show");

            Assert.Contains("DailyLogin_Panel(Clone)/Title \"Daily rewards\"", screen);
            Assert.Contains("DailyLoginRewardWidget_1/Reward/ResourceSpriteHandler/Amount \"100\"", screen);
            Assert.Contains("DailyLoginRewardWidget_2/Reward/ResourceSpriteHandler/Amount \"5\"", screen);
            Assert.Contains("DailyLogin_Panel(Clone)/Selected/CollectButton/Label \"Collect the reward of day 1\"", screen);
            // The last world map button in the screen comes after collecting, so earlier screens
            // that still show the popup are left out. If it is missing, LastIndexOf returns -1 and
            // Substring throws.
            string afterCollect = screen.Substring(screen.LastIndexOf("ProvinceExploration_1/Button [click]"));
            Assert.DoesNotContain("DailyLogin_Panel", afterCollect);
            // 600 is the 500 starting gold plus day 1's reward of 100.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"600\"", afterCollect);
        }
    }
}
