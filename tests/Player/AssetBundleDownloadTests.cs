using Xunit;

namespace Tests.Player
{
    // Job 17 from the start: for a player whose game forces the download of missing asset bundles (stand-in variant
    // asset-download), the login leads to the download screen in place of the world map; the stand-in's manifest lists
    // two bundles of 5 kB in all, which are downloaded while the screen's widget shows their progress.
    public class AssetBundleDownloadTests
    {
        [Fact]
        public void MissingAssetBundlesAreDownloadedOnTheirScreen()
        {
            string screen = PlayerRun.PlayAs("asset-download", "frames 300", "show");

            Assert.Contains("AssetBundleDownloadWidget(Clone)/ProgressLabel \"Downloading: 5.0 kB of 5.0 kB\"", screen);
            Assert.DoesNotContain("Nav_Map_Button", screen);
            Assert.DoesNotContain("Exception", screen);
        }
    }
}
