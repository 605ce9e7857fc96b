using Xunit;

namespace Tests.Player
{
    // Job 12 from the start: the brigand island's name plate on the world map opens the island, open for assaults: its
    // level with the entry fee and duration, and the medals still to win on it.
    public class BrigandIslandTests
    {
        const string Open = "UIRoot2D(Clone)/RootPanel/BrigandIsland_Panel(Clone)/SubPage/OpenStateWidget(Clone)/";

        [Fact]
        public void OpensTheIslandWithItsLevelAndMedals()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/NamePlateIndicatorWidget_3",
                "click " + Open + "Open/InfoButton");

            Assert.Contains("NamePlateIndicatorWidget_3/Brigand/Label \"POI_poi_brigand_island_title\"", screen);
            Assert.Contains(Open + "Levels/LevelWidget_44/Index \"1\"", screen);
            Assert.Contains(Open + "Open/Duration \"BrigandIsland_Assault_Duration 01:00:00\"", screen);
            Assert.Contains(Open + "Open/MountButton/Price \"50\"", screen);
            Assert.Contains(Open + "Open/Info/Bronze/Text \"BrigandIsland_Open_Bronze_Incompleted\"", screen);
            Assert.Contains(Open + "Open/Info/Gold/Text \"BrigandIsland_Open_Gold_Incompleted\"", screen);
        }
    }
}
