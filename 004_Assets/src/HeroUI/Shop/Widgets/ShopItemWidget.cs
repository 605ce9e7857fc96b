using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Shop.Widgets
{
    // One offer of the shop: its name, description and icon, and the button that buys it at its price.
    public class ShopItemWidget : UIWidget<ShopItemWidget>, IWidgetClickObserver<ButtonWithCostWidget>
    {
        public UILabel Name;
        public UILabel Description;
        public UISprite Icon;
        public ButtonWithCostWidget BuyButton;

        /// <summary>
        /// Set by Show. ShopScreen reads it on click to know which offer to buy.
        /// </summary>
        public IShopItemPresenter Item { get; private set; }

        public void Show(IShopItemPresenter item, INetworkStatusPresenter networkStatus)
        {
            Item = item;
            Name.text = item.Name;
            Description.text = item.Description;
            Icon.spriteName = item.IconName;
            BuyButton.Init(networkStatus);
            BuyButton.SetCostPresenter(item.Cost);
            // The widget observes its own buy button and re-raises the click as its own, so
            // observers receive the offer widget rather than the button.
            BuyButton.RegisterClickObserver(this);
        }

        public void HandleOnClicked(ButtonWithCostWidget button)
        {
            HandleOnClicked();
        }
    }
}
