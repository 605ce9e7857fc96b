/*
 * Receives a parameterless notification that an upgrade was purchased.
 */
namespace HeroUI.Presenter.Observers {

	public interface IUpgradePurchaseObserver {
		void OnUpgradePurchase();
	}

}
