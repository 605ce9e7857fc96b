using System.Linq;
using Xunit;

namespace Tests.Player
{
    // From the start: the province's shire is opened from the world map and its briefing starts the battle; the
    // user deploys the regiment, selects it (its damage prediction shows over the enemy in reach), moves and attacks by
    // touching the board's tiles, the enemy AI plays its turns, and the battle ends in the result screen, whose confirm
    // button returns to the world map. The battle's end is sent to the backend (finish_battle): the won mission
    // liberates its shire, whose reward (200 gold) the result screen shows and the navigation bar's gold takes in, and
    // the shire holds no mission any more; the won mission completes the config's achievement, which the world map
    // reports to Google Play Games, where nobody is signed in.
    public class BattleTests
    {
        /// <summary>
        /// This prefix already holds the click command, so entries built from it are complete
        /// inputs.
        /// </summary>
        const string Root = "click UIRoot2D(Clone)/RootPanel/";

        // The start to the province's shire's battle: the province explored and finished at once, the briefing's battle
        // started, the regiment deployed and the battle begun; then the given input.
        static string[] Started(params string[] input)
        {
            // The exploration's instant finish makes the shire playable at once; the frames after
            // the briefing let the battle load.
            return new[] { "frames 300",
                Root + "WorldMapElements/ProvinceExploration_1/Button", Root + "Exploration_PopupWidget_*/Explore",
                Root + "WorldMapElements/ProvinceExploration_*/Button", Root + "InstaFinish_PopupWidget_*/ConfirmCostButton", "frames 60",
                "click Map_Continent_01_01/shire_1_Mesh/shire_1_Collision", Root + "BattleBriefing_*/StartBattleButton", "frames 300",
                Root + "BattleHud(Clone)/Player0/UnitsSetup/Grid/RegimentArmySetupPortraitWidget(Clone)/Container/PortraitButton_GUA_1",
                "click map_1/Collision_0_1", Root + "BattleHud(Clone)/StartBattleButton", "frames 100" }.Concat(input).ToArray();
        }

        [Fact]
        public void AMissionsBattleIsPlayedToVictoryAndBackToTheWorldMap()
        {
            // Tiles are touched in the battle's order; the long frame counts give the enemy AI its
            // turns and the animations time.
            string screen = PlayerRun.Play(Started("click map_1/Collision_0_1", "click map_1/Collision_3_1", "click map_1/Collision_3_1", "frames 600",
                "click map_1/Collision_3_1", "click map_1/Collision_4_2", "frames 900",
                "click map_1/Collision_3_1", "click map_1/Collision_4_2", "frames 600", "show",
                Root + "BattleResult_Screen(Clone)/VictoryWidget/ConfirmButton", "frames 300", "show",
                "click Map_Continent_01_01/shire_1_Mesh/shire_1_Collision", "frames 30", "show"));

            // The player's regiment of 20 faces a single enemy.
            Assert.Contains("Player0_Unit0/UiPanel/StackSizePivot/StackSize(Clone)/Amount \"20\"", screen);
            Assert.Contains("Player1_Unit0/UiPanel/StackSizePivot/StackSize(Clone)/Amount \"1\"", screen);
            Assert.Contains("BattleHud(Clone)/EndTurnButton [click]", screen);
            // the selected regiment's prediction over the enemy in its reach before the last attack: its one man killed
            Assert.Contains("Player1_Unit0/UiPanel/Prediction(Clone)/Widget/Label \"1-1\"", screen);
            // The victory label must show; everything after it is checked for the reward and the
            // world map.
            int end = screen.IndexOf("BattleResult_Screen(Clone)/VictoryWidget/Label \"Battle_End_Normal_Victory\"");
            Assert.True(end > 0);
            string after = screen.Substring(end);
            Assert.Matches(@"BattleResult_Screen\(Clone\)/VictoryWidget/Rewards/BattleRewardWidget_\d+/ResourceSpriteHandler/Amount ""200""", after);
            Assert.Contains("NavigationRoot_Panel(Clone)/Nav_Map_Button [click]", after);
            // 500 gold, less 100 for the province's exploration, and the 200 of the liberation
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"600\"", after);
            // the liberated shire opens no briefing
            Assert.DoesNotContain("BattleBriefing", after);
            // Nobody is signed in to Google Play Games, so the achievement is not reported.
            Assert.Contains("Google Play Games: achievement achievement_liberator at 100% not reported", after);
            Assert.DoesNotContain("NiceExceptions", screen);
        }

        // A lost battle (the user retreats) wins nothing: the gold stays, the shire's mission is still there and no
        // achievement is reached.
        [Fact]
        public void ARetreatWinsNothingAndLeavesTheMission()
        {
            string screen = PlayerRun.Play(Started(Root + "BattleHud(Clone)/SurrenderButton", Root + "BattleHud(Clone)/RetreatPopup/ConfirmButton", "frames 600", "show",
                Root + "BattleResult_Screen(Clone)/DefeatWidget/ConfirmButton", "frames 300",
                "click Map_Continent_01_01/shire_1_Mesh/shire_1_Collision", "frames 30", "show"));

            int end = screen.IndexOf("BattleResult_Screen(Clone)/DefeatWidget/Label \"Battle_Surrender\"");
            Assert.True(end > 0);
            string after = screen.Substring(end);
            // 500 gold less the exploration's 100; the lost battle adds nothing.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"400\"", after);
            // The shire's mission is still there, so its briefing opens again.
            Assert.Matches("BattleBriefing_Multiple_Widget_\\d+/StartBattleButton \\[click\\]", after);
            Assert.DoesNotContain("Google Play Games: achievement", screen);
            Assert.DoesNotContain("NiceExceptions", screen);
        }
    }
}
