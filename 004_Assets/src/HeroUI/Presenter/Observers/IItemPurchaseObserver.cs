/*
 * Receives a parameterless notification that an item was purchased.
 */
namespace HeroUI.Presenter.Observers {

	public interface IItemPurchaseObserver {
		void OnItemPurchase();
	}

}
