using Xunit;

namespace Tests.Player
{
    // From the start: the dwarf merchant's name plate on the world map opens the merchant screen with its items
    // (reward and price); the user buys an item through its confirmation popup, pays its price in hard currency, gets
    // its reward and the item is sold out; the screen's refresh button pays the merchant's regeneration cost and brings
    // the stock back. Reloaded until the hard currency is gone, the item bought again opens the not enough diamonds
    // popup, which closes.
    public class MerchantTests
    {
        /// <summary>
        /// Item paths below are joined to this prefix. The * in Confirm stands for the popup's
        /// number, which is not fixed.
        /// </summary>
        const string Panel = "UIRoot2D(Clone)/RootPanel/DwarfMerchant_Panel(Clone)/";
        const string Confirm = "UIRoot2D(Clone)/RootPanel/MerchantBuyConfirmPopupWidget_*/";

        [Fact]
        public void BuysTheMerchantsItemAndReloadsTheStock()
        {
            // Hard currency starts at 20. The purchase leaves 15, and the three refreshes take it
            // to 10 and then 0, so the second purchase finds nothing to pay with.
            string screen = PlayerRun.Play("frames 300", "show",
                "click UIRoot2D(Clone)/RootPanel/WorldMapElements/NamePlateIndicatorWidget_5/Button",
                "click " + Panel + "Grid/Item_0/BuyButton",
                "click " + Confirm + "BuyButton",
                "click " + Panel + "RefreshButton", "click " + Panel + "RefreshButton", "click " + Panel + "RefreshButton",
                "click " + Panel + "Grid/Item_0/BuyButton",
                "click " + Confirm + "BuyButton",
                "click UIRoot2D(Clone)/RootPanel/NotEnoughDiamondsPopupWidget_*/CancelButton");

            // The printed screens come in the order they happened, so the order of these positions
            // is the order of the balances.
            int bought = screen.IndexOf("NavigationRoot_Panel(Clone)/Resource3/Value \"15\"");
            int reloaded = screen.IndexOf("NavigationRoot_Panel(Clone)/Resource3/Value \"10\"");
            int spent = screen.IndexOf("NavigationRoot_Panel(Clone)/Resource3/Value \"0\"");
            Assert.True(bought > 0 && reloaded > bought && spent > reloaded);
            // before ends at the purchase. after runs from the purchase to the first refresh.
            string before = screen.Substring(0, bought), after = screen.Substring(bought, reloaded - bought);
            Assert.Contains("NamePlateIndicatorWidget_5/Merchant/Label \"POI_poi_merchant_title\"", before);
            Assert.Matches("Grid/Item_0/ElementPivot/RewardWidget_\\d+/ResourceSpriteHandler/Amount \"200\"", before);
            // This is the 5 that takes hard currency from 20 to 15.
            Assert.Contains(Panel + "Grid/Item_0/BuyButton/Cost \"5\"", before);
            Assert.Matches("MerchantBuyConfirmPopupWidget_\\d+/Title \"Gold\"", before);
            // The gold starts at 500, and the reward of 200 makes 700.
            Assert.Contains("NavigationRoot_Panel(Clone)/Resource2/Value \"700\"", after);
            Assert.Contains(Panel + "Grid/Item_0/SoldOut/Label \"DwarfMerchant_SoldOut_Label\"", after);
            // Nothing printed after the first refresh may be sold out, including after the failed
            // purchase.
            Assert.DoesNotContain("SoldOut", screen.Substring(reloaded));
            // Either timer text is accepted, because a second may pass before the screen is
            // printed.
            Assert.Matches("DwarfMerchant_Panel\\(Clone\\)/TimeLeft \"DwarfMerchant_Refresh_Description (01:00:00|00:59:\\d\\d)\"", screen.Substring(reloaded));
            string unpaid = screen.Substring(spent);
            Assert.Matches("NotEnoughDiamondsPopupWidget_\\d+/Title \"Not enough diamonds\"", unpaid);
            Assert.Matches("NotEnoughDiamondsPopupWidget_\\d+/Description \"Diamonds needed: 5. Get more in the shop\\?\"", unpaid);
            Assert.Matches("NotEnoughDiamondsPopupWidget_\\d+/ConfirmButton/Label \"Not_Enough_Diamonds_ShopAvailable_Popup_Button\"", unpaid);
            Assert.Matches("NotEnoughDiamondsPopupWidget_\\d+/CancelButton/Label \"Diamonds_Popup_Shop_Cancel\"", unpaid);
            // Closing the popup goes back to the merchant screen, whose buy button is still shown.
            Assert.Contains(Panel + "Grid/Item_0/BuyButton", screen.Substring(screen.LastIndexOf("NotEnoughDiamondsPopupWidget_")));
            Assert.DoesNotContain("NiceExceptions", screen);
        }
    }
}
