using System.Text.Json.Nodes;
using Xunit;

namespace Tests.Player
{
    // From the start, for a player whose last season ended with its outcome still to collect, while a new season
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
            // Going from bracket 1 to bracket 2 with no rewards makes the outcome a bracket
            // change.
            string screen = PlayAfterSeason("\"previousSeasonState\": { \"bracket\": 1 }, \"currentSeasonState\": { \"bracket\": 2 }",
                "frames 300", "show", "click UIRoot2D(Clone)/RootPanel/SeasonInformationPopupWidget(Clone)/CloseButton",
                "click " + NavigationBar + "LeaderboardButton", "click " + NavigationBar + "Nav_Map_Button", "frames 60", "show");

            // The new season's headline appears only after the first popup is closed and the world
            // map is entered again, so it splits the two popups.
            int closed = screen.IndexOf("SeasonInformationPopupWidget(Clone)/Headline \"LeaderboardPopup_SeasonStart_Title\"");
            Assert.True(closed > 0);
            Assert.Contains("SeasonInformationPopupWidget(Clone)/Headline \"Bracket_Changed_Popup_Headline\"", screen.Substring(0, closed));
            Assert.Contains("SeasonInformationPopupWidget(Clone)/Title \"Season_0002\"", screen.Substring(closed));
            // The season tab, opened between the two popups, shows season 2 as empty because the
            // player has no points in it yet.
            Assert.Contains("Leaderboard_Panel(Clone)/Warlords/SeasonEmpty \"", screen.Substring(0, closed));
        }

        [Fact]
        public void CollectsTheSeasonsRewards()
        {
            // The outcome here carries 100 gold and a current state of bracket 2, tier 1, rank 1.
            string screen = PlayAfterSeason("\"rewards\": [ { \"name\": \"gold\", \"type\": \"resource\", \"category\": \"\", \"amount\": 100 } ], \"currentSeasonState\": { \"bracket\": 2, \"tier\": 1, \"rank\": 1 }",
                "frames 300", "show", "click UIRoot2D(Clone)/RootPanel/SeasonRewardPopupWidget(Clone)/CloseButton", "frames 60", "show",
                "click UIRoot2D(Clone)/RootPanel/Leaderboard_Season_Rewards_Screen(Clone)/ReturnButton", "frames 30", "show");

            int closed = screen.IndexOf("Leaderboard_Season_Rewards_Screen(Clone)/");
            Assert.True(closed > 0);
            Assert.Contains("SeasonRewardPopupWidget(Clone)/Title \"LeaderboardPopup_SeasonEnd_Title\"", screen.Substring(0, closed));
            Assert.Contains("SeasonRewardPopupWidget(Clone)/Season \"Season_0001\"", screen.Substring(0, closed));
            // The trophies, 120, are the player's points in season 1. The rank and division come
            // from the outcome's current season state.
            Assert.Contains("SeasonRewardPopupWidget(Clone)/Description \"You finished the season at rank 1 in Division_2, Tier_2_1. Trophies: 120\"", screen.Substring(0, closed));
            // Gold is still 500 while the popup shows; the reward is not counted yet.
            Assert.Contains(NavigationBar + "Resource2/Value \"500\"", screen.Substring(0, closed));
            Assert.Contains("Leaderboard_Season_Rewards_Screen(Clone)/Rewards/Reward2/Label \"Gold\"", screen.Substring(closed));
            Assert.Matches("Leaderboard_Season_Rewards_Screen\\(Clone\\)/Rewards/Reward2/BattleRewardWidget_\\d+/ResourceSpriteHandler/Amount \"100\"", screen.Substring(closed));
            // This starts at the last gold value, back on the world map after the return button.
            // 600 is 500 plus the 100 gold reward.
            string last = screen.Substring(screen.LastIndexOf(NavigationBar + "Resource2/Value"));
            Assert.DoesNotContain("Leaderboard_Season_Rewards_Screen(Clone)/", last);
            // This checks the whole screen, so no step of the flow may reach the exception screen.
            Assert.DoesNotContain("ExceptionScreen", screen);
            Assert.Contains(NavigationBar + "Resource2/Value \"600\"", last);
        }

        // The running season 1's leaderboard, for a player with points in it (120), divides the players by the config's
        // point-based brackets (from the highest): the player is in bracket 2 (silver, 100-199), bracket 1 is passed. The
        // chest of the bracket 2's divider opens its information popup with its rewards, as its reward table previews
        // them (the stand-in's request_leaderboard); a tap on the reward tells it.
        [Fact]
        public void ShowsTheBracketsAndABracketsRewards()
        {
            string screen = PlayerRun.PlayOnData(data =>
                {
                    PlayerRun.Edit(data, "config.json", config =>
                    {
                        // A single global season, with an end far past its start, so that season 1
                        // is the running one.
                        config["leaderboard"]["seasons"]["global"] = JsonNode.Parse("[ { \"id\": \"seas0001\", \"start\": 1000, \"end\": 2000000000 } ]");
                        // The brackets are listed from the highest. The player's 120 points fall
                        // in silver, which covers 100 to 199.
                        config["leaderboard"]["leaderboards"][0]["pointBasedBrackets"] = JsonNode.Parse(
                            "[ { \"id\": 2, \"name\": \"silver\", \"min\": 100, \"max\": 199, \"rewardTableId\": \"league_silver\" }, "
                            + "{ \"id\": 1, \"name\": \"bronze\", \"min\": 0, \"max\": 99, \"rewardTableId\": \"league_bronze\" } ]");
                    });
                    PlayerRun.Edit(data, "user.json", user => user["leaderboard"] = JsonNode.Parse("{ \"global\": { \"seasons\": { \"seas0001\": { \"points\": { \"stock\": 120 } } } } }"));
                    PlayerRun.Edit(data, "rewardTables.json", tables =>
                    {
                        // Min and max are equal, so each table previews a fixed amount. The silver
                        // table's 200 gold is the amount the tooltip checks.
                        tables["league_silver"] = JsonNode.Parse("[ { \"rewardType\": \"resource\", \"details\": { \"name\": \"gold\", \"min\": 200, \"max\": 200 } } ]");
                        tables["league_bronze"] = JsonNode.Parse("[ { \"rewardType\": \"resource\", \"details\": { \"name\": \"gold\", \"min\": 50, \"max\": 50 } } ]");
                    });
                },
                "frames 300", "click UIRoot2D(Clone)/RootPanel/SeasonInformationPopupWidget(Clone)/CloseButton", "click " + NavigationBar + "LeaderboardButton", "frames 60",
                "click UIRoot2D(Clone)/RootPanel/Leaderboard_Panel(Clone)/Table/LeaderboardBracketDividerCell_*/Chest", "frames 30",
                "click UIRoot2D(Clone)/RootPanel/BracketInformationPopupWidget_*/Rewards/RewardPreviewWidget_*/Resource_RewardPreview_Widget_*", "show");

            // The popup's first line splits the leaderboard from the tapped popup.
            int tapped = screen.IndexOf("BracketInformationPopupWidget_");
            Assert.True(tapped > 0);
            string leaderboard = screen.Substring(0, tapped);
            Assert.Matches("Leaderboard_Panel\\(Clone\\)/Table/LeaderboardBracketDividerCell_\\d+/Name \"Division_2\"", leaderboard);
            Assert.Matches("Leaderboard_Panel\\(Clone\\)/Table/LeaderboardBracketDividerCell_\\d+/Trophies \"100-199\"", leaderboard);
            Assert.Matches("Leaderboard_Panel\\(Clone\\)/Table/LeaderboardBracketDividerCell_\\d+/Name \"Division_1\"", leaderboard);
            // Bracket 1 lies below the player's points, so its divider reads as passed instead of
            // showing its range.
            Assert.Matches("Leaderboard_Panel\\(Clone\\)/Table/LeaderboardBracketDividerCell_\\d+/Trophies \"Leaderboard_Season_Passed\"", leaderboard);
            Assert.Matches("Leaderboard_Panel\\(Clone\\)/Table/LeaderboardRankingsTableCell_\\d+/Trophies \"120\"", leaderboard);
            Assert.Contains("Leaderboard_Panel(Clone)/Warlords/BottomPanel/Bracket \"Division_2\"", leaderboard);
            string popup = screen.Substring(tapped);
            Assert.Matches("BracketInformationPopupWidget_\\d+/Title \"Division_2\"", popup);
            // \w+ lets the colour tag be any value.
            Assert.Matches("BattleBriefing_Reward_Tooltip_\\d+/Text \"\\[\\w+\\]200 Gold\\[-\\]\"", popup);
        }

        // The start against a stand-in whose new player had points in the ended season 1 and a pending action for its
        // outcome (the given details), while season 2 runs.
        static string PlayAfterSeason(string outcome, params string[] input)
        {
            return PlayerRun.PlayOnData(data =>
                {
                    // Season 1 (1000 to 2000) has ended and season 2 runs from 3000 on, so season
                    // 1's outcome is pending while season 2 is current.
                    PlayerRun.Edit(data, "config.json", config => config["leaderboard"]["seasons"]["global"] = JsonNode.Parse("[ { \"id\": \"seas0001\", \"start\": 1000, \"end\": 2000 }, { \"id\": \"seas0002\", \"start\": 3000, \"end\": 2000000000 } ]"));
                    PlayerRun.Edit(data, "user.json", user =>
                    {
                        user["leaderboard"] = JsonNode.Parse("{ \"global\": { \"seasons\": { \"seas0001\": { \"points\": { \"stock\": 120 }, \"bracket\": { \"reached\": 2, \"rewarded\": 1 } } } } }");
                        // The outcome is spliced into details as raw JSON, so it must be
                        // comma-separated members without braces. Anything else makes
                        // JsonNode.Parse throw.
                        user["pendingActions"] = JsonNode.Parse("[ { \"uuid\": \"seas0001_global\", \"actionType\": \"leaderboardSeasonReward\", \"state\": \"Open\", "
                            + "\"details\": { \"leaderboardId\": \"global\", \"seasonId\": \"seas0001\", " + outcome + " } } ]");
                    });
                }, input);
        }
    }
}
