/*
 * Pairs an observer that is told which feature was unlocked with a presenter that registers and
 * unregisters such observers.
 */
namespace HeroUI.Presenter.Observers {

	public interface IFeatureUnlockedObserver {
		void HandleOnFeatureUnlocked(FeatureType feature);
	}

	public interface IFeatureUnlockedPresenter {
		void ListenFeatureUnlock(IFeatureUnlockedObserver observer);
		void UnlistenFeatureUnlock(IFeatureUnlockedObserver observer);
	}

}
