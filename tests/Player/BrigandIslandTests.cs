using Xunit;

namespace Tests.Player
{
    // Job 12 from the start: the brigand island's name plate on the world map opens the island, open for assaults: its
    // level with the entry fee and duration, its battles' previews (the backend's from the login on; the level's one
    // battle is its last, the boss's), and the medals still to win on it; mounting an assault pays the fee and
    // puts the island under assault for the level's duration, its battle's briefing shown (the battle itself not started).
    public class BrigandIslandTests
    {
        const string Open = "UIRoot2D(Clone)/RootPanel/BrigandIsland_Panel(Clone)/SubPage/OpenStateWidget(Clone)/";

        [Fact]
        public void OpensTheIslandAndMountsAnAssault()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/NamePlateIndicatorWidget_4/Button",
                "click " + Open + "Open/InfoButton", "click " + Open + "Open/MountButton",
                "click UIRoot2D(Clone)/RootPanel/BrigandIsland_Panel(Clone)/CloseButton");
            int mounted = screen.IndexOf("NavigationRoot_Panel(Clone)/Resource2/Value \"450\"");
            Assert.True(mounted > 0);
            string assault = screen.Substring(mounted);

            Assert.Contains("NamePlateIndicatorWidget_4/Brigand/Label \"POI_poi_brigand_island_title\"", screen);
            Assert.Matches("Levels/LevelWidget_[0-9]+/Index \"1\"", screen);
            Assert.Contains(Open + "Open/Duration \"BrigandIsland_Assault_Duration 01:00:00\"", screen);
            Assert.Contains(Open + "Open/MountButton/Price \"50\"", screen);
            Assert.Matches("Open/Preview/ScrollBossPreviewWidget_[0-9]+/Mission/Title \"BrigandIsland_Assault_BattleTitle\"", screen.Substring(0, mounted));
            Assert.Matches("Open/Preview/ScrollBossPreviewWidget_[0-9]+/Mission/Description \"Battle_UnitAmountDisplay\"", screen.Substring(0, mounted));
            Assert.DoesNotContain("Open/Preview/ScrollBattlePreviewWidget_", screen);
            Assert.Contains(Open + "Open/Info/Bronze/Text \"BrigandIsland_Open_Bronze_Incompleted\"", screen);
            Assert.Contains(Open + "Open/Info/Gold/Text \"BrigandIsland_Open_Gold_Incompleted\"", screen.Substring(0, mounted));
            Assert.DoesNotContain(Open, assault);
            Assert.Matches("NamePlateIndicatorWidget_4/Brigand/Timer \"(01:00:0|00:59:5)", assault);
            Assert.Contains("AssaultStateWidget(Clone)/Preview/BossMissionWidget(Clone)/Title \"BrigandIsland_Assault_BattleTitle\"", assault);
            Assert.Contains("AssaultStateWidget(Clone)/TimeRemaining/Timer \"01:00:0", assault);
        }
    }
}
