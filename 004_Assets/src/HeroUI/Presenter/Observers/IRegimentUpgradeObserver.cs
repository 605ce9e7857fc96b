/*
 * Follows a regiment upgrade: the started and finished calls name the regiment and the upgrade
 * item, and the applied call names only the regiment.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Presenter.Observers {

	public interface IRegimentUpgradeObserver {
		void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade);
		void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade);
		void UpgradeApplied(IRegimentPresenter regiment);
	}

}
