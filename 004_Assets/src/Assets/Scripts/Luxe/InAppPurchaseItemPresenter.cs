using Alsanor.Services.InAppPurchase;

namespace HeroUI.Presenter
{
    // An offer of the diamond shop that is bought in the app store; the store's product is the one with the item's platform id.
    public class InAppPurchaseItemPresenter : ShopItemPresenter
    {
        private Product _product;

        public InAppPurchaseItemPresenter(ShopItem item, Product product, PresenterSource source)
            : base(item, source)
        {
            _product = product;
        }
    }
}
