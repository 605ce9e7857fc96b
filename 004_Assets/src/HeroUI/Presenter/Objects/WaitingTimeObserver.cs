/*
 * Receives a notification that the remaining time of a wait has changed.
 */
namespace HeroUI.Presenter.Objects {

	public interface IWaitingTimeObserver {
		void RemainingTimeChanged();
	}

}
