using HeroUI.Presenter.Objects;

namespace HeroUI.Presenter.Observers
{
    // A purchase whose outcome nobody waits for.
    public class EmptyShopItemTransactionStatusObserver : ITransactionObserver
    {
        /// <summary>
        /// Ignores the purchase and its reward token, for callers that must pass an observer.
        /// </summary>
        public void HandleOnTransactionSucceeded(IShopItemPresenter shopItem, RewardToken token)
        {
        }
    }
}
