/*
 * Is told which mission's difficulty has changed.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Presenter.Observers {
	public interface IMissionDifficultyObserver {
		void OnMissionDifficultyChanged(IMissionPresenter mission);
	}
}
