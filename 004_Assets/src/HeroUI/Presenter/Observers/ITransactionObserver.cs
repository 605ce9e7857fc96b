/*
 * Is told of a succeeded transaction, with its shop item and reward token.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Presenter.Observers {

	public interface ITransactionObserver {
		void HandleOnTransactionSucceeded(IShopItemPresenter shopItem, RewardToken token);
	}
}
