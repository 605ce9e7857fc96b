/*
 * Opens the chest for a harbour shop item. The base class builds the view, then this class sets
 * the chest art and the "one more" action. It then asks the action presenter to buy the item,
 * passing itself as the transaction observer. When a purchase succeeds for the same item id while
 * the view still exists, the token's rewards are revealed along with the first cost entry.
 */
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using HeroUI.Screens.WorldMap;
using HeroUI.Tooltips;

namespace HeroUI.Screens.Harbour
{
    // A chest bought in the harbour: the chest opens and shows the rewards of the bought token; "one more" buys it again.
    public class GatchaRewardScreen : BaseRewardsAnimScreen, IUIStateHandler<IShopItemPresenter>, ITransactionObserver
    {
        private IUIExecutor _executor;
        private IActionPresenter _actions;
        private IShopItemPresenter _shopItem;

        public GatchaRewardScreen(IViewPresenter viewPresenter, IUIExecutor executor, IUnityResourceInstantiator uiFactory,
                ITooltipManager tooltipManager, ScreenServices services)
            : base(viewPresenter, executor, uiFactory, tooltipManager, services)
        {
            _executor = executor;
            _actions = services.ActionPresenter;
        }

        public void OnEntryWithArguments(IShopItemPresenter shopItem)
        {
            // Must be stored before OnEntry, because OnEntry loads the prefab through
            // ScreenPrefab, which reads this item's art package.
            _shopItem = shopItem;
            OnEntry();
            RewardScreenView.SetChestType(shopItem.ArtPackage);
            RewardScreenView.OnOneMoreButtonClicked = () => _executor.ShowGatchaRewards(_shopItem);
            _actions.BuyShopItem(shopItem, this);
        }

        public void HandleOnTransactionSucceeded(IShopItemPresenter shopItem, RewardToken token)
        {
            if (RewardScreenView != null && shopItem.Id == _shopItem.Id)
            {
                RewardScreenView.RevealReward(token.Rewards, shopItem, shopItem.Cost.FirstOrDefault());
            }
        }

        protected override string ScreenPrefab()
        {
            return LoadingConstants.GetGatchaRewardsScreen(_shopItem.ArtPackage);
        }
    }
}
