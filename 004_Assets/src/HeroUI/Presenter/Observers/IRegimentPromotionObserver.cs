/*
 * Is told which regiment finished its promotion.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Presenter.Observers {

	public interface IRegimentPromotionObserver {
		void PromotionFinished(IRegimentPresenter regiment);
	}

}
