using Xunit;

namespace Tests.Player
{
    // From the start: inspecting an item with crit chance in the barracks (after another slot's item was inspected)
    // shows the chance it adds and starts the config's crit chance batch over the screen; each tap on its blocker shows
    // the next step, the last one finishes it, and inspecting again doesn't start it anew.
    public class TutorialTests
    {
        const string Root = "click UIRoot2D(Clone)/RootPanel/";

        [Fact]
        public void TheCritChanceBatchRunsOnItsTriggerAndOnlyOnce()
        {
            // The same banner item is inspected twice: first to start the batch, and again to
            // check that it does not restart.
            const string Banner = Root + "Barracks_UnitItems_Panel(Clone)/ScrollView/ItemEquipWidget_banner_1_Level_1";
            // The sword is inspected first as another slot's item, which the batch needs. Two
            // blocker taps show the second step and then finish it. The 60 frames let it close
            // before the banner is inspected again.
            string screen = PlayerRun.Play("frames 300", Root + "NavigationRoot_Panel(Clone)/Nav_Barracks_Button",
                Root + "RegimentGrid_Panel(Clone)/Grid/Regiment_Grid_Portrait_Widget_*/PortraitContainer/grid_GUA_1",
                Root + "Barracks_Panel(Clone)/Items/Weapon/ItemSlotWidget_Weapon",
                Root + "Barracks_UnitItems_Panel(Clone)/ScrollView/ItemEquipWidget_sword_1_Level_1",
                Root + "Barracks_UnitItems_Panel(Clone)/CloseButton",
                Root + "Barracks_Panel(Clone)/Items/Banner/ItemSlotWidget_Banner", Banner,
                Root + "FullscreenBlockerView", Root + "FullscreenBlockerView", "frames 60",
                Root + "Barracks_UnitItems_Panel(Clone)/CloseButton", Root + "Barracks_Panel(Clone)/Items/Banner/ItemSlotWidget_Banner", Banner);

            // Both steps must appear, the intro first.
            int first = screen.IndexOf("TutorialText(Clone)/Top \"Crit_Tutorial1_Intro\"");
            int second = screen.IndexOf("TutorialText(Clone)/Top \"Crit_Tutorial2_Values\"");
            Assert.True(first > 0 && second > first);
            // The stat must already be shown before the batch starts.
            Assert.Matches("CriticalChance/StatWidget_\\d+/Value \"\\[00A014\\]5%\\[-\\]\"", screen.Substring(0, first));
            // The check starts after the line of the last step, so only what follows is checked,
            // including the second inspection.
            string after = screen.Substring(screen.LastIndexOf("Crit_Tutorial2_Values"));
            Assert.DoesNotContain("TutorialText", after.Substring(after.IndexOf('\n')));
            Assert.DoesNotContain("FullscreenBlockerView", after.Substring(after.IndexOf('\n')));
        }
    }
}
