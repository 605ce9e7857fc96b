/*
 * Receives a parameterless notification that an item was sold.
 */
namespace HeroUI.Presenter.Observers {

	public interface IItemSellObserver {
		void OnItemSell();
	}

}
