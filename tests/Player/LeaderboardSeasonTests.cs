using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests.Player
{
    // Job 9 from the start, for a player whose last season ended with its outcome still to collect, while a new season
    // runs: entering the world map collects it and shows it (the bracket change, or the season's rewards, whose popup
    // leads to their chest's screen, and back on the world map the player has them). The new
    // season's popup, queued behind, shows when the world map is entered again (closing a popup returns to the world map
    // state without entering it anew, so the popup queue goes on only then). The leaderboard's season tab meanwhile shows
    // the running season, which has no points of the player yet.
    public class LeaderboardSeasonTests
    {
        const string NavigationBar = "UIRoot2D(Clone)/RootPanel/NavigationRoot_Panel(Clone)/";

        [Fact]
        public void ShowsTheBracketChangeThenTheNewSeason()
        {
            string screen = PlayAfterSeason("\"previousSeasonState\": { \"bracket\": 1 }, \"currentSeasonState\": { \"bracket\": 2 }",
                "frames 300", "show", "click UIRoot2D(Clone)/RootPanel/SeasonInformationPopupWidget(Clone)/CloseButton",
                "click " + NavigationBar + "LeaderboardButton", "click " + NavigationBar + "Nav_Map_Button", "frames 60", "show");

            int closed = screen.IndexOf("SeasonInformationPopupWidget(Clone)/Headline \"LeaderboardPopup_SeasonStart_Title\"");
            Assert.True(closed > 0);
            Assert.Contains("SeasonInformationPopupWidget(Clone)/Headline \"Bracket_Changed_Popup_Headline\"", screen.Substring(0, closed));
            Assert.Contains("SeasonInformationPopupWidget(Clone)/Title \"Season_0002\"", screen.Substring(closed));
            Assert.Contains("Leaderboard_Panel(Clone)/Warlords/SeasonEmpty \"", screen.Substring(0, closed));
        }

        [Fact]
        public void CollectsTheSeasonsRewards()
        {
            string screen = PlayAfterSeason("\"rewards\": [ { \"name\": \"gold\", \"type\": \"resource\", \"category\": \"\", \"amount\": 100 } ], \"currentSeasonState\": { \"bracket\": 2, \"tier\": 1, \"rank\": 1 }",
                "frames 300", "show", "click UIRoot2D(Clone)/RootPanel/SeasonRewardPopupWidget(Clone)/CloseButton", "frames 60", "show",
                "click UIRoot2D(Clone)/RootPanel/Leaderboard_Season_Rewards_Screen(Clone)/ReturnButton", "frames 30", "show");

            int closed = screen.IndexOf("Leaderboard_Season_Rewards_Screen(Clone)/");
            Assert.True(closed > 0);
            Assert.Contains("SeasonRewardPopupWidget(Clone)/Title \"LeaderboardPopup_SeasonEnd_Title\"", screen.Substring(0, closed));
            Assert.Contains("SeasonRewardPopupWidget(Clone)/Season \"Season_0001\"", screen.Substring(0, closed));
            Assert.Contains("SeasonRewardPopupWidget(Clone)/Description \"LeaderboardPopup_SeasonEnd_Desc\"", screen.Substring(0, closed));
            Assert.Contains(NavigationBar + "Resource2/Value \"500\"", screen.Substring(0, closed));
            Assert.Contains("Leaderboard_Season_Rewards_Screen(Clone)/Rewards/Reward2/Label \"Gold\"", screen.Substring(closed));
            Assert.Matches("Leaderboard_Season_Rewards_Screen\\(Clone\\)/Rewards/Reward2/BattleRewardWidget_\\d+/ResourceSpriteHandler/Amount \"100\"", screen.Substring(closed));
            string last = screen.Substring(screen.LastIndexOf(NavigationBar + "Resource2/Value"));
            Assert.DoesNotContain("Leaderboard_Season_Rewards_Screen(Clone)/", last);
            Assert.DoesNotContain("ExceptionScreen", screen);
            Assert.Contains(NavigationBar + "Resource2/Value \"600\"", last);
        }

        // The start against a stand-in whose new player had points in the ended season 1 and a pending action for its
        // outcome (the given details), while season 2 runs.
        static string PlayAfterSeason(string outcome, params string[] input)
        {
            string data = Path.Combine(Path.GetTempPath(), "hero-server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "GameServerData")))
                File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
            var config = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "config.json")));
            config["leaderboard"]["seasons"]["global"] = JsonNode.Parse("[ { \"id\": \"seas0001\", \"start\": 1000, \"end\": 2000 }, { \"id\": \"seas0002\", \"start\": 3000, \"end\": 2000000000 } ]");
            File.WriteAllText(Path.Combine(data, "config.json"), config.ToJsonString());
            var user = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "user.json")));
            user["leaderboard"] = JsonNode.Parse("{ \"global\": { \"seasons\": { \"seas0001\": { \"points\": { \"stock\": 120 }, \"bracket\": { \"reached\": 2, \"rewarded\": 1 } } } } }");
            user["pendingActions"] = JsonNode.Parse("[ { \"uuid\": \"seas0001_global\", \"actionType\": \"leaderboardSeasonReward\", \"state\": \"Open\", "
                + "\"details\": { \"leaderboardId\": \"global\", \"seasonId\": \"seas0001\", " + outcome + " } } ]");
            File.WriteAllText(Path.Combine(data, "user.json"), user.ToJsonString());
            try
            {
                return PlayerRun.PlayOn(data, input);
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }
    }
}
