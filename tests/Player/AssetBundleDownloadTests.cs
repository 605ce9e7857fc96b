using Xunit;

namespace Tests.Player
{
    // From the start: for a player whose game forces the download of missing asset bundles (stand-in variant
    // asset-download), the login leads to the download screen in place of the world map; the stand-in's manifest lists
    // two bundles, which are downloaded while the screen's widget follows them, and then the game goes on to the world map.
    public class AssetBundleDownloadTests
    {
        [Fact]
        public void MissingAssetBundlesAreDownloadedBeforeTheWorldMap()
        {
            // PlayAs chooses the player variant; after 300 frames the screen is shown.
            string screen = PlayerRun.PlayAs("asset-download", "frames 300", "show");

            Assert.Contains("2 Assets are missing. Forcing display of loading screen", screen);
            // A clickable map button means the downloads ended and the world map was reached.
            Assert.Contains("NavigationRoot_Panel(Clone)/Nav_Map_Button [click]", screen);
            Assert.DoesNotContain("Exception", screen);
        }
    }
}
