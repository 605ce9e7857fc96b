/*
 * Defines an observer of mission replacement, and a status presenter that is itself such an
 * observer and lets others register and unregister; each of them is given the new mission.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Presenter.Observers {

	public interface IMissionReplacedObserver {
		void HandleOnMissionReplaced(IMissionPresenter newMission);
	}

	public interface IMissionReplacedStatusPresenter : IMissionReplacedObserver {

		void RegisterObserver(IMissionReplacedObserver listener);

		void UnRegisterObserver(IMissionReplacedObserver listener);
	}

}
