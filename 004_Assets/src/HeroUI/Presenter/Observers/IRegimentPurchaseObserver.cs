/*
 * Is given the id of a regiment that was purchased.
 */
namespace HeroUI.Presenter.Observers {

	public interface IRegimentPurchaseObserver {
		void OnRegimentPurchase(string regimentId);
	}

}
