using Xunit;

namespace Tests.Player
{
    // From the start: the harbour's name plate opens the harbour with its ship (a shop item of type gatcha) and
    // its price in gold; buying it pays the price, and the reward screen shows the ship's contents (diamonds), which
    // the player then has.
    public class HarbourTests
    {
        const string Root = "UIRoot2D(Clone)/RootPanel/";

        [Fact]
        public void BuysAShipWithGold()
        {
            string screen = PlayerRun.Play("frames 300",
                "click " + Root + "WorldMapElements/NamePlateIndicatorWidget_2/Button",
                "click " + Root + "Harbour_Panel(Clone)/ScrollView/Grid/ChestWidget_*/General/Buttons/ButtonWithCostWidget_*",
                "frames 60", "show");

            // The rewards screen's first line splits the harbour before buying from what comes
            // after.
            int bought = screen.IndexOf(Root + "gatcha1_Rewards_Screen(Clone)/");
            Assert.True(bought > 0);
            Assert.Matches("Harbour_Panel\\(Clone\\)/ScrollView/Grid/ChestWidget_\\d+/General/Buttons/ButtonWithCostWidget_\\d+/Cost \"100\"", screen.Substring(0, bought));
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"500\"", screen.Substring(0, bought));
            // This starts at the last gold value shown, which belongs to the screen after the
            // purchase.
            string last = screen.Substring(screen.LastIndexOf(Root + "NavigationRoot_Panel(Clone)/Resource2/Value"));
            Assert.Contains("gatcha1_Rewards_Screen(Clone)/Rewards/Reward2/Label \"Resource_hardCurrency\"", last);
            Assert.Matches("gatcha1_Rewards_Screen\\(Clone\\)/Rewards/Reward2/BattleRewardWidget_\\d+/ResourceSpriteHandler/Amount \"5\"", last);
            // 400 is 500 less the ship's price of 100. 25 is the starting 20 Resource3 plus the
            // ship's 5.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"400\"", last);
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource3/Value \"25\"", last);
        }
    }
}
