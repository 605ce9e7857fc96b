using Xunit;

namespace Tests.Player
{
    // Job 11 from the start: the expeditions' name plate on the world map opens the expeditions screen; a regiment
    // picked into the open slot goes on the expedition, which then runs (its timer on the screen, the name plate and
    // the projects list).
    public class ExpeditionsTests
    {
        const string Panel = "UIRoot2D(Clone)/RootPanel/Expeditions_Panel(Clone)/";

        [Fact]
        public void StartsAnExpeditionWithARegiment()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/NamePlateIndicatorWidget_3/Button",
                "click " + Panel + "Slots/Slot_slot_1",
                "click UIRoot2D(Clone)/RootPanel/PickRegiment_PopupWidget_*/Portraits/RegimentPortrait_*",
                "click " + Panel + "ConfirmButton", "frames 60", "show");

            int started = screen.IndexOf(Panel + "Timer/TimeLeft");
            Assert.True(started > 0);
            Assert.Contains(Panel + "Expeditions/Button_expedition_1/Duration \"01:00:00\"", screen.Substring(0, started));
            Assert.Contains(Panel + "ConfirmButton/Label \"Button_Start_Expedition\"", screen.Substring(0, started));
            Assert.Contains(Panel + "Slots/Slot_slot_1/Picked/RegimentPortrait_", screen.Substring(0, started));
            Assert.DoesNotContain(Panel + "ConfirmButton", screen.Substring(started));
            Assert.Contains("NamePlateIndicatorWidget_3/Expedition/Timer \"00:59:", screen.Substring(started));
            Assert.Contains("Projects_Panel(Clone)/Scroll/Grid/ProjectsListItem_", screen.Substring(started));
        }
    }
}
