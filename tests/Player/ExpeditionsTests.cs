/*
 * Three sessions each split the dump at a marker string, checking one side for the state before an
 * action and the other for the state after it. The last two start from a player whose expedition
 * behind name plate 3 has ended.
 */
using Xunit;

namespace Tests.Player
{
    // From the start: the expeditions' name plate on the world map opens the expeditions screen; a regiment
    // picked into the open slot goes on the expedition, which then runs (its timer on the screen, the name plate and
    // the projects list). An expedition that has ended (the stand-in's "expedition-ended" player) offers its rewards:
    // collecting them gives what its reward previews name, and the expedition can start again. That player's third
    // expedition offers the second regiment slot (the config's slot condition): buying it pays its price, and it opens.
    public class ExpeditionsTests
    {
        /// <summary>
        /// Prefix of the expeditions screen's paths, used both to click and to build the asserted
        /// lines.
        /// </summary>
        const string Panel = "UIRoot2D(Clone)/RootPanel/Expeditions_Panel(Clone)/";

        [Fact]
        public void StartsAnExpeditionWithARegiment()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/NamePlateIndicatorWidget_3/Button",
                "click " + Panel + "Slots/Slot_slot_1",
                "click UIRoot2D(Clone)/RootPanel/PickRegiment_PopupWidget_*/Portraits/RegimentPortrait_*",
                "click " + Panel + "ConfirmButton", "frames 60", "show");

            // The first countdown reading "Time left: 0" marks the first dump after the start. The
            // one-hour duration (01:00:00) is seen before it, and after it the name plate's timer
            // reads 00:59, just under that hour.
            int started = screen.IndexOf(Panel + "Timer/TimeLeft \"Time left: 0");
            Assert.True(started > 0);
            Assert.Contains(Panel + "Expeditions/Button_expedition_1/Duration \"01:00:00\"", screen.Substring(0, started));
            Assert.Contains(Panel + "ConfirmButton/Label \"Button_Start_Expedition\"", screen.Substring(0, started));
            Assert.Contains(Panel + "Slots/Slot_slot_1/Picked/RegimentPortrait_", screen.Substring(0, started));
            // Once the expedition has started, the confirm button is no longer offered at all.
            Assert.DoesNotContain(Panel + "ConfirmButton", screen.Substring(started));
            Assert.Contains("NamePlateIndicatorWidget_3/Expedition/Timer \"00:59:", screen.Substring(started));
            Assert.Contains("Projects_Panel(Clone)/Scroll/Grid/ProjectsListItem_", screen.Substring(started));
        }

        [Fact]
        public void CollectsTheRewardsOfAnEndedExpedition()
        {
            string screen = PlayerRun.PlayAs("expedition-ended", "frames 300", "show",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/NamePlateIndicatorWidget_3/Button", "frames 30", "show",
                "click " + Panel + "ConfirmButton", "frames 60", "show",
                "click " + Panel + "CloseButton", "frames 30", "show");

            // LastIndexOf puts the split at the final dump that still offers the collect label, so
            // everything after it follows the collect click.
            int collecting = screen.LastIndexOf(Panel + "ConfirmButton/Label \"Button_Collect_Expedition\"");
            Assert.True(collecting > 0);
            string before = screen.Substring(0, collecting), after = screen.Substring(collecting);
            Assert.Contains("NamePlateIndicatorWidget_3/Expedition/Timer \"Expedition_Timer_Name_Claim\"", before);
            Assert.Contains(Panel + "Slots/Slot_slot_1/Picked/RegimentPortrait_", before);
            // Hard currency goes from 20 to 25 through the collect, and 20 must not show again
            // afterwards.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource3/Value \"20\"", before);
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource3/Value \"25\"", after);
            Assert.DoesNotContain("NavigationRoot_Panel(Clone)/Resource3/Value \"20\"", after);
            Assert.Contains(Panel + "ConfirmButton/Label \"Button_Start_Expedition\"", after);
            // The slot is emptied and the name plate drops its claim text once the rewards are
            // taken.
            Assert.DoesNotContain(Panel + "Slots/Slot_slot_1/Picked", after);
            Assert.Contains("NamePlateIndicatorWidget_3/Expedition/Label", after);
            Assert.DoesNotContain("Expedition_Timer_Name_Claim", after);
        }

        [Fact]
        public void BuysALockedRegimentSlot()
        {
            // Kept without the numbered suffix so the check below finds any instance of the popup.
            const string Popup = "UIRoot2D(Clone)/RootPanel/UnlockSlot_PopupWidget_";
            // The confirm click collects the ended expedition, as in the test above. The first
            // click on slot 2 then opens the unlock popup, and the click after the purchase opens
            // the regiment picker.
            string screen = PlayerRun.PlayAs("expedition-ended", "frames 300",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/NamePlateIndicatorWidget_3/Button", "frames 30",
                "click " + Panel + "ConfirmButton", "frames 60",
                "click " + Panel + "Slots/Slot_slot_2", "frames 30", "show",
                "click " + Popup + "*/ConfirmButton", "frames 60", "show",
                "click " + Panel + "Slots/Slot_slot_2", "frames 30", "show");

            // The first dump with gold at 400 splits the run: 500 before it, less the slot's cost
            // of 100.
            int bought = screen.IndexOf("NavigationRoot_Panel(Clone)/Resource2/Value \"400\"");
            Assert.True(bought > 0);
            string before = screen.Substring(0, bought), after = screen.Substring(bought);
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"500\"", before);
            Assert.Matches("UnlockSlot_PopupWidget_[0-9]+/ConfirmButton/Cost \"100\"", before);
            Assert.DoesNotContain("NavigationRoot_Panel(Clone)/Resource2/Value \"500\"", after);
            Assert.DoesNotContain(Popup, after);
            Assert.Matches("PickRegiment_PopupWidget_[0-9]+/Portraits/RegimentPortrait_", after);
            // The picker must not appear before the purchase, so the first click on the locked
            // slot did not open it.
            Assert.DoesNotContain("PickRegiment_PopupWidget_", before);
        }
    }
}
