/*
 * Is told which item's forging validity has changed.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Presenter.Observers {
	public interface IItemForgingValidityObserver {
		void OnItemForgingValidityChanged(IItemPresenter item);
	}
}
