/*
 * Receives an integer supply amount when the supply changes.
 */
namespace HeroUI.Presenter.Observers {

	public interface ISupplyChangeObserver {
		void OnSupplyChanged(int amount);
	}

}
