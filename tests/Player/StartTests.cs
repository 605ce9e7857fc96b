using Xunit;

namespace Tests.Player
{
    // From the start: the Player boots, registers and logs in against the stand-in, loads the player state
    // and opens the world map with its navigation bar.
    public class StartTests
    {
        [Fact]
        public void BootsToTheWorldMap()
        {
            // 300 frames are enough to reach the world map. "show" then prints it.
            string screen = PlayerRun.Play("frames 300", "show");

            Assert.Contains("NavigationRoot_Panel(Clone)/Nav_Map_Button [click]", screen);
            // The new player's 500 gold is the starting amount other tests count from.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"500\"", screen);
            Assert.Contains("ProvinceExploration_1/Button/Label \"province_1_title\"", screen);
        }
    }
}
