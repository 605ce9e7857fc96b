using Xunit;

namespace Tests.Player
{
    // From the start: tooltips open in the tooltip container over the screen. The mission briefing's enemy
    // portrait shows the unit's tooltip (name, class and rank); a tap elsewhere closes it.
    public class TooltipsTests
    {
        const string Root = "UIRoot2D(Clone)/RootPanel/";
        const string Tooltips = Root + "TooltipContainer(Clone)/";

        [Fact]
        public void ShowsTheBriefingsEnemyUnit()
        {
            // The shire's mission exists only once the province is discovered. So the province is
            // explored and finished at once, with 60 frames to complete, before the shire is
            // clicked.
            string screen = PlayerRun.Play("frames 300",
                "click " + Root + "WorldMapElements/ProvinceExploration_1/Button",
                "click " + Root + "Exploration_PopupWidget_*/Explore",
                "click " + Root + "WorldMapElements/ProvinceExploration_*/Button",
                "click " + Root + "InstaFinish_PopupWidget_*/ConfirmCostButton", "frames 60",
                "click Map_Continent_01_01/shire_1_Mesh/shire_1_Collision",
                "click " + Root + "BattleBriefing_*/Enemies/RegimentPortrait_*",
                "click " + Root + "BattleBriefing_*/Title");

            Assert.Matches("BattleBriefing_Unit_Tooltip_Down_\\d+/Species \"regiment_1_title\"", screen);
            Assert.Matches("BattleBriefing_Unit_Tooltip_Down_\\d+/Rank \"GuardianPlural - Unit_Rank 1\"", screen);
            Assert.DoesNotContain("NiceExceptions", screen);
            // Once the tooltip is closed, the last briefing print must hold no tooltip container.
            string last = screen.Substring(screen.LastIndexOf("BattleBriefing_Multiple_Widget_"));
            Assert.DoesNotContain(Tooltips, last);
        }

        // The screens' tooltips come from the screen services' tooltip manager, which makes the tooltip by its type (the
        // instantiator's type map) rather than by a path: an ability of a locked regiment's information popup.
        [Fact]
        public void ShowsARegimentsAbility()
        {
            // grid_GUA_2 is a regiment the player does not own. It opens the information popup,
            // whose ability slot shows the tooltip.
            string screen = PlayerRun.Play("frames 300",
                "click " + Root + "NavigationRoot_Panel(Clone)/Nav_Barracks_Button",
                "click " + Root + "RegimentGrid_Panel(Clone)/Grid/Regiment_Grid_Portrait_Widget_*/PortraitContainer/grid_GUA_2",
                "click " + Root + "GridInformationPopupWidget_*/Abilities/Slot1/AbilityWidgetWithName_*");

            Assert.Matches("AbilityTooltipWidget_\\d+/Name \"PushBack_title\"", screen);
            Assert.Matches("AbilityTooltipWidget_\\d+/Description \"PushBack_description\"", screen);
            Assert.DoesNotContain("NiceExceptions", screen);
        }
    }
}
