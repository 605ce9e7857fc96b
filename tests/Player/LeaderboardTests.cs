/*
 * Two sessions open the leaderboard from the navigation bar and switch to the all-time view. They
 * then check the dump on either side of the panel's close button, and of a tapped row's profile
 * popup.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Player
{
    // From the start: the navigation bar opens the leaderboard; its season tab tells that the stand-in runs no
    // season; the all-time view ranks the stand-in's players by the chosen tab; tapping a player there opens the
    // player's profile (points, rank, regiments) as the stand-in holds it.
    public class LeaderboardTests
    {
        const string Panel = "UIRoot2D(Clone)/RootPanel/Leaderboard_Panel(Clone)/";

        [Fact]
        public void ShowsTheAllTimeRankingsByTab()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/NavigationRoot_Panel(Clone)/LeaderboardButton", "frames 60", "show",
                "click " + Panel + "SeasonsButton", "frames 60", "click " + Panel + "Tabs/Medals", "frames 60", "show");

            // The panel's close button first appears in the all-time view. The text before it is
            // therefore the season tab, with its titles and no ranked row, and the ranked rows
            // come only after it.
            int allTime = screen.IndexOf(Panel + "CloseButton");
            Assert.Contains(Panel + "Warlords/SeasonsTitle", screen.Substring(0, allTime));
            Assert.Contains(Panel + "Warlords/NoSeasonTitle \"Error\"", screen.Substring(0, allTime));
            Assert.DoesNotContain("/Rank \"1\"", screen.Substring(0, allTime));
            Assert.Contains(Panel + "Warlords/AllTimeTitle", screen.Substring(allTime));
            Assert.Contains(Panel + "SeasonsButton/Label \"leaderboards_button_seasons\"", screen.Substring(allTime));
            Assert.Contains("/Rank \"1\"", screen.Substring(allTime));
            Assert.Contains("/Name \"Player ", screen.Substring(allTime));
            Assert.Contains("/Medals/Gold \"0\"", screen.Substring(allTime));
        }

        [Fact]
        public void ShowsATappedPlayersProfile()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/NavigationRoot_Panel(Clone)/LeaderboardButton", "frames 60",
                "click " + Panel + "SeasonsButton", "frames 60", "click " + Panel + "Table/LeaderboardRankingsTableCell_*", "frames 30", "show");

            // The captured group keeps its quotes, and \w+ gives it only word characters, so it
            // can be placed straight into the profile pattern below.
            string name = Regex.Match(screen, "Table/LeaderboardRankingsTableCell_\\d+/Name (\"Player \\w+\")").Groups[1].Value;
            Assert.StartsWith("\"Player ", name);
            // From the last close button on, the dump holds the profile popup opened by the tap.
            string profile = screen.Substring(screen.LastIndexOf(Panel + "CloseButton"));
            Assert.Matches("PlayerProfilesPopupWidget_\\d+/PlayerInfo/Name " + name, profile);
            Assert.Matches("PlayerProfilesPopupWidget_\\d+/PlayerInfo/Points \"0\"", profile);
            Assert.Matches("PlayerProfilesPopupWidget_\\d+/PlayerInfo/Rank \"1\"", profile);
            // The trailing space requires a portrait line carrying text after its path, so at
            // least one regiment is listed.
            Assert.Matches("PlayerProfilesPopupWidget_\\d+/PlayerInfo/Regiments/RegimentPreviewPortrait_\\d+ ", profile);
        }
    }
}
