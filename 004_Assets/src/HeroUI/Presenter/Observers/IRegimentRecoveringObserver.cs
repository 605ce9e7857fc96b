/*
 * A waiting-time observer that is told when recovery starts, partly completes and fully completes.
 */
namespace HeroUI.Presenter.Observers {

	public interface IRegimentRecoveringObserver : HeroUI.Presenter.Objects.IWaitingTimeObserver {
		void StartRecovery();
		void PartialRecovery();
		void FullRecovery();
	}

}
