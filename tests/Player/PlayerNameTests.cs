using Xunit;

namespace Tests.Player
{
    // Setting the player's name from the start: a player who has not chosen a name yet (the stand-in's "unnamed"
    // player) explores the world map's province, a PvP province, which first asks for his name; the name typed and
    // confirmed is stored by the backend, which answers it back to the confirmation popup, and the exploration starts.
    public class PlayerNameTests
    {
        /// <summary>
        /// The * stands for the popup's number.
        /// </summary>
        const string Input = "UIRoot2D(Clone)/RootPanel/PlayernameInput_Popup_*/";

        [Fact]
        public void ChoosesTheNameBeforeExploringThePvpProvince()
        {
            // The 30 frames before each show let the backend's answer arrive before the screen is
            // printed.
            string screen = PlayerRun.PlayAs("unnamed", "frames 300",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/ProvinceExploration_1/Button",
                "click UIRoot2D(Clone)/RootPanel/Exploration_PopupWidget_*/Explore",
                "type " + Input + "Input Abcdefgh",
                "click " + Input + "ConfirmButton", "frames 30", "show",
                "click UIRoot2D(Clone)/RootPanel/PlayernameConfim_Popup_*/ConfirmButton", "frames 30", "show");

            // The name comes back from the backend, not from the input field.
            Assert.Matches("PlayernameConfim_Popup_\\d+/Name \"Abcdefgh\"", screen);
            // The Continue label appears only once the exploration has started.
            Assert.Matches("ProvinceExploration_\\d+/Button/Label \"WorldMap_ProvinceExploration_Continue_Button\"", screen);
        }
    }
}
