/*
 * Splits province unlocking into two phases. Start observers get a parameterless call. Finish
 * observers also follow the remaining time and hear when unlock and discovery finish. The status
 * presenter is itself a start observer and has separate register and unregister calls for each
 * phase, so each list only accepts its own observer type.
 */
namespace HeroUI.Presenter.Observers {

	public interface IProvinceUnlockStartObserver {
		void OnUnlockStart();
	}

	public interface IProvinceUnlockingObserver : HeroUI.Presenter.Objects.IWaitingTimeObserver {
		void FinishedUnlock();
		void FinishedDiscovery();
	}

	public interface IProvinceUnlockingStatusPresenter : IProvinceUnlockStartObserver {
		void RegisterStartObserver(IProvinceUnlockStartObserver listener);

		void UnRegisterStartObserver(IProvinceUnlockStartObserver listener);

		void RegisterFinishObserver(IProvinceUnlockingObserver listener);

		void UnRegisterFinishObserver(IProvinceUnlockingObserver listener);
	}

}
