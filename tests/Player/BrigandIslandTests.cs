using Xunit;

namespace Tests.Player
{
    // From the start: the brigand island's name plate on the world map opens the island, open for assaults: its
    // level with the entry fee and duration, its battles' previews (the backend's from the login on; the level's one
    // battle is its last, the boss's), and the medals still to win on it; mounting an assault pays the fee and
    // puts the island under assault for the level's duration, its battle's briefing shown (the battle itself not started).
    public class BrigandIslandTests
    {
        /// <summary>
        /// Path prefix of the island's open state, ending with a slash for the child's name.
        /// </summary>
        const string Open = "UIRoot2D(Clone)/RootPanel/BrigandIsland_Panel(Clone)/SubPage/OpenStateWidget(Clone)/";

        [Fact]
        public void OpensTheIslandAndMountsAnAssault()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/NamePlateIndicatorWidget_4/Button",
                "click " + Open + "Open/InfoButton", "click " + Open + "Open/MountButton",
                "click UIRoot2D(Clone)/RootPanel/BrigandIsland_Panel(Clone)/CloseButton");
            // Gold reads 450 only once the 50 fee is paid; before it the island is open, after it
            // under assault.
            int mounted = screen.IndexOf("NavigationRoot_Panel(Clone)/Resource2/Value \"450\"");
            Assert.True(mounted > 0);
            string assault = screen.Substring(mounted);

            Assert.Contains("NamePlateIndicatorWidget_4/Brigand/Label \"POI_poi_brigand_island_title\"", screen);
            Assert.Matches("Levels/LevelWidget_[0-9]+/Index \"1\"", screen);
            Assert.Contains(Open + "Open/Duration \"BrigandIsland_Assault_Duration 01:00:00\"", screen);
            Assert.Contains(Open + "Open/MountButton/Price \"50\"", screen);
            // The previews are matched only before the assault, while the island is open.
            Assert.Matches("Open/Preview/ScrollBossPreviewWidget_[0-9]+/Mission/Title \"Battle 1\"", screen.Substring(0, mounted));
            Assert.Matches("Open/Preview/ScrollBossPreviewWidget_[0-9]+/Mission/Description \"Regiments: 1 against 1\"", screen.Substring(0, mounted));
            // The level's one battle is the boss's, so no plain battle preview shows.
            Assert.DoesNotContain("Open/Preview/ScrollBattlePreviewWidget_", screen);
            Assert.Contains(Open + "Open/Info/Bronze/Text \"BrigandIsland_Open_Bronze_Incompleted\"", screen);
            Assert.Contains(Open + "Open/Info/Gold/Text \"BrigandIsland_Open_Gold_Incompleted\"", screen.Substring(0, mounted));
            Assert.DoesNotContain(Open, assault);
            // A few seconds may pass before the screen is shown, so the timer may read just under
            // the hour.
            Assert.Matches("NamePlateIndicatorWidget_4/Brigand/Timer \"(01:00:0|00:59:5)", assault);
            Assert.Contains("AssaultStateWidget(Clone)/Preview/BossMissionWidget(Clone)/Title \"Battle 1\"", assault);
            Assert.Contains("AssaultStateWidget(Clone)/TimeRemaining/Timer \"01:00:0", assault);
        }

        // The assault's battle (its enemy the level's army from the backend) won, the medal screen shows the medals won
        // (the bronze: the battle won; the silver and gold's turn limit missed); the player gives the bronze to a regiment
        // of the battle, and only then continues, which sends the battle's end: the medal is the level's, and the island,
        // its assault over, is open again with the bronze won.
        [Fact]
        public void WinsTheAssaultsBattleAndItsMedal()
        {
            // This prefix already holds the click command, unlike Open.
            const string Root = "click UIRoot2D(Clone)/RootPanel/";
            string screen = PlayerRun.Play("frames 300",
                Root + "WorldMapElements/NamePlateIndicatorWidget_4/Button", "click " + Open + "Open/MountButton", "frames 30",
                Root + "BrigandIsland_Panel(Clone)/SubPage/AssaultStateWidget(Clone)/Preview/BossMissionWidget(Clone)/StartBattleButton", "frames 300",
                Root + "BattleHud(Clone)/Player0/UnitsSetup/Grid/RegimentArmySetupPortraitWidget(Clone)/Container/PortraitButton_GUA_1",
                "click map_1/Collision_0_1", Root + "BattleHud(Clone)/StartBattleButton", "frames 100",
                "click map_1/Collision_0_1", "click map_1/Collision_3_1", "click map_1/Collision_3_1", "frames 600",
                "click map_1/Collision_3_1", "click map_1/Collision_4_2", "frames 900",
                "click map_1/Collision_3_1", "click map_1/Collision_4_2", "frames 600", "show",
                Root + "BrigandIslandMedalScreen_*/Medals/Bronze", Root + "PickRegiment_PopupWidget_*/Portraits/RegimentPortrait_*", "show",
                Root + "BrigandIslandMedalScreen_*/TapToContinue", "frames 60",
                Root + "BattleResult_Screen(Clone)/VictoryWidget/ConfirmButton", "frames 300", "click " + Open + "Open/InfoButton", "show");
            // The medal screen starts with the victory; up to the regiment picker it shows the
            // medals as won.
            int medals = screen.IndexOf("BattleResult_Screen(Clone)/VictoryWidget/Label \"Battle_End_Normal_Victory\"");
            Assert.True(medals > 0);
            int picked = screen.IndexOf("PickRegiment_PopupWidget_", medals);
            Assert.True(picked > 0);
            string won = screen.Substring(medals, picked - medals);
            // The last gold reading comes from the reopened island and must follow the pick.
            int island = screen.LastIndexOf("NavigationRoot_Panel(Clone)/Resource2/Value");
            Assert.True(island > picked);

            Assert.Contains("Player1_Unit0/UiPanel/StackSizePivot/StackSize(Clone)/Amount \"1\"", screen);
            Assert.Matches("BrigandIslandMedalScreen_[0-9]+/Medals/Bronze \\[click\\]", won);
            Assert.Matches("BrigandIslandMedalScreen_[0-9]+/Medals/Bronze/Quality \"BrigandIsland_bronze_Medal\"", won);
            // The bronze was won, so it asks for nothing.
            Assert.DoesNotMatch("Medals/Bronze/CallToAction", won);
            // Silver and gold missed their turn limit and are shown as failed.
            Assert.Matches("BrigandIslandMedalScreen_[0-9]+/Medals/Silver/CallToAction \"BrigandIsland_Failed_Medal\"", won);
            Assert.Matches("BrigandIslandMedalScreen_[0-9]+/Medals/Gold/CallToAction \"BrigandIsland_Failed_Medal\"", won);
            // Continuing is offered only once the bronze is given to a regiment.
            Assert.DoesNotContain("TapToContinue", won);
            // Between the pick and the reopened island the medal screen offers to continue.
            Assert.Matches("BrigandIslandMedalScreen_[0-9]+/TapToContinue \\[click\\]", screen.Substring(picked, island - picked));
            string after = screen.Substring(island);
            Assert.DoesNotContain("BrigandIslandMedalScreen", after);
            // The island, open again, shows the bronze as won and the silver still to win.
            Assert.Contains(Open + "Open/Info/Bronze/Text \"BrigandIsland_Open_MedalCompleted\"", after);
            Assert.Contains(Open + "Open/Info/Silver/Text \"BrigandIsland_Open_Silver_Incompleted\"", after);
            Assert.Contains(Open + "Open/MountButton [click]", after);
            Assert.DoesNotContain("NiceExceptions", screen);
        }
    }
}
