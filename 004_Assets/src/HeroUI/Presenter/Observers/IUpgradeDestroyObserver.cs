/*
 * Receives a parameterless notification that an upgrade was destroyed.
 */
namespace HeroUI.Presenter.Observers {

	public interface IUpgradeDestroyObserver {
		void OnDestroyUpgrade();
	}

}
