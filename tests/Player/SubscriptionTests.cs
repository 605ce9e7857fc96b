using Xunit;

namespace Tests.Player
{
    // From the start: a player who has seen the diamond subscription's offer (stand-in variant subscription)
    // finds it in the world map's projects list; tapping it opens the subscription popup with the offer's shipments
    // from the config; buying it is a real-money purchase, which the store stand-in declines: the game shows its
    // payment failed popup and no diamonds come in.
    public class SubscriptionTests
    {
        [Fact]
        public void TheSubscriptionOfferIsAnsweredUnpaid()
        {
            string screen = PlayerRun.PlayAs("subscription", "frames 300",
                "click UIRoot2D(Clone)/RootPanel/Projects_Panel(Clone)/Scroll/Grid/ProjectsListItem_*", "frames 30", "show",
                "click UIRoot2D(Clone)/RootPanel/SubscriptionPopupWidget(Clone)/ConfirmButtonCost", "frames 30", "show");

            Assert.Contains("SubscriptionPopupWidget(Clone)/Title \"Diamond subscription\"", screen);
            // 10 diamonds a day for 30 days makes the 300 in all below.
            Assert.Contains("SubscriptionPopupWidget(Clone)/Offer \"10 diamonds a day for 30 days\"", screen);
            Assert.Contains("SubscriptionPopupWidget(Clone)/TotalReward \"300 diamonds in all\"", screen);
            Assert.Matches("PaymentFailedPopupWidget_\\d+/Description \"The store did not take the payment\\.\"", screen);
            // The starting 20 are unchanged, because the declined purchase adds no diamonds.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource3/Value \"20\"", screen);
            // This matches any exception, not only those of the NiceExceptions screen.
            Assert.DoesNotContain("Exception", screen);
        }
    }
}
