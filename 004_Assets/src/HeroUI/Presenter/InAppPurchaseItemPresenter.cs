using Alsanor.Services.InAppPurchase;

namespace HeroUI.Presenter
{
    // An offer of the diamond shop that is bought in the app store (the product is the store's offer of the item).
    public class InAppPurchaseItemPresenter : ShopItemPresenter
    {
        public InAppPurchaseItemPresenter(ShopItem item, Product product, PresenterSource source)
            : base(item, source)
        {
        }
    }
}
