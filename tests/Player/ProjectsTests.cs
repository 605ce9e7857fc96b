using Xunit;

namespace Tests.Player
{
    // From the start: exploring a province starts a project; the world map's projects list shows it with its
    // timer, and tapping it focuses the province on the world map.
    public class ProjectsTests
    {
        [Fact]
        public void AProvinceExplorationIsARunningProject()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/ProvinceExploration_1/Button", "frames 30",
                "click UIRoot2D(Clone)/RootPanel/Exploration_PopupWidget_*/Explore", "frames 60", "show",
                "click UIRoot2D(Clone)/RootPanel/Projects_Panel(Clone)/Scroll/Grid/ProjectsListItem_*", "frames 30", "show");

            // The exploration takes 10 minutes, and a few seconds have gone by before the list is
            // shown.
            Assert.Matches("Projects_Panel\\(Clone\\)/Scroll/Grid/ProjectsListItem_\\d+/Time \"00:09:5", screen);
            // 500 gold minus the exploration's cost of 100.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"400\"", screen);
            Assert.DoesNotContain("Exception", screen);
        }
    }
}
