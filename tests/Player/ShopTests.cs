using Xunit;

namespace Tests.Player
{
    // Job 8 from the start: the navigation bar's shop button opens the diamond shop with the store's offer; buying it
    // goes to the store stand-in, which takes no payment, and the game shows its payment failed popup.
    public class ShopTests
    {
        [Fact]
        public void AnInAppPurchaseIsAnsweredUnpaid()
        {
            string screen = PlayerRun.Play("frames 300",
                "click UIRoot2D(Clone)/RootPanel/NavigationRoot_Panel(Clone)/ShopButton", "show",
                "click UIRoot2D(Clone)/RootPanel/Shop_Panel(Clone)/Grid/ShopWidget_42/BuyButton", "frames 30", "show");

            Assert.Contains("Shop_Panel(Clone)/Grid/ShopWidget_42/Name \"Handful of diamonds\"", screen);
            Assert.Contains("PaymentFailedPopupWidget_44/Title \"Purchase failed\"", screen);
            Assert.Contains("PaymentFailedPopupWidget_44/Description \"The store did not take the payment.\"", screen);
            Assert.DoesNotContain("BadConnectionPopupWidget", screen);
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource3/Value \"20\"", screen);
        }
    }
}
