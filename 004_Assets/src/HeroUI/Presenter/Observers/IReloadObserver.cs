/*
 * Receives a parameterless reload notification.
 */
namespace HeroUI.Presenter.Observers {
	public interface IReloadObserver {
		void OnReload();
	}

}
