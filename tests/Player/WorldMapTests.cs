using Xunit;

namespace Tests.Player
{
    // From the start: on the world map the user opens the harbour (a point of interest) by its name plate and
    // closes it; explores the province (pays its gold), finishes the exploration at once (pays hard currency), the
    // province is discovered and its shire gets the first of its two missions; a tap on the shire opens the mission
    // briefing with the shire's liberation reward.
    public class WorldMapTests
    {
        [Fact]
        public void OpensTheHarbourExploresTheProvinceAndOpensTheBriefingOfItsShire()
        {
            string screen = PlayerRun.Play(
                "frames 300",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/NamePlateIndicatorWidget_2/Button",
                "click UIRoot2D(Clone)/RootPanel/Harbour_Panel(Clone)/CloseButton",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/ProvinceExploration_1/Button",
                "click UIRoot2D(Clone)/RootPanel/Exploration_PopupWidget_*/Explore",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/ProvinceExploration_*/Button",
                "click UIRoot2D(Clone)/RootPanel/InstaFinish_PopupWidget_*/ConfirmCostButton",
                "frames 60",
                "click Map_Continent_01_01/shire_1_Mesh/shire_1_Collision");

            Assert.Contains("NamePlateIndicatorWidget_2/Neutral/Label \"POI_Harbor_title\"", screen);
            Assert.Matches("Harbour_Panel\\(Clone\\)/ScrollView/Grid/ChestWidget_\\d+/Title \"gatcha1_title\"", screen);
            Assert.Matches("Exploration_PopupWidget_\\d+/Explore/Cost \"100\"", screen);
            // 500 gold minus the exploration's cost of 100.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"400\"", screen);
            Assert.Matches("ProvinceExploration_\\d+/Button/Label \"WorldMap_ProvinceExploration_Continue_Button\"", screen);
            Assert.Matches("InstaFinish_PopupWidget_\\d+/ConfirmCostButton/Cost \"4\"", screen);
            // 20 diamonds minus the finish price of 4.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource3/Value \"16\"", screen);
            Assert.Matches("BattleBriefing_Multiple_Widget_\\d+/Title \"WorldMap_Battle_Title_pve\"", screen);
            Assert.Matches("BattleBriefing_Multiple_Widget_\\d+/LiberationRewards/RewardWidget_\\d+/ResourceSpriteHandler/Amount \"200\"", screen);
            Assert.Matches("BattleBriefing_Multiple_Widget_\\d+/StartBattleButton \\[click\\]", screen);
        }
    }
}
