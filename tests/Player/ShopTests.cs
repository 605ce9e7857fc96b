using Xunit;

namespace Tests.Player
{
    // From the start: the navigation bar's shop button opens the diamond shop with the store's offer; buying it
    // goes to the store stand-in, which takes no payment, and the game shows its payment failed popup.
    public class ShopTests
    {
        [Fact]
        public void AnInAppPurchaseIsAnsweredUnpaid()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/NavigationRoot_Panel(Clone)/ShopButton", "show",
                "click UIRoot2D(Clone)/RootPanel/Shop_Panel(Clone)/Grid/ShopWidget_*/BuyButton", "frames 30", "show");

            // This is the offer from the store, shown by name.
            Assert.Matches("Shop_Panel\\(Clone\\)/Grid/ShopWidget_\\d+/Name \"Handful of diamonds\"", screen);
            Assert.Matches("PaymentFailedPopupWidget_\\d+/Title \"Purchase failed\"", screen);
            Assert.Matches("PaymentFailedPopupWidget_\\d+/Description \"The store did not take the payment\\.\"", screen);
            // A declined payment must show the payment popup, not the connection popup.
            Assert.DoesNotContain("BadConnectionPopupWidget", screen);
            // The hard currency stays at the starting 20, because nothing was paid in.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource3/Value \"20\"", screen);
        }
    }
}
