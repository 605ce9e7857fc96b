/*
 * A waiting-time observer that is also told when fusing finishes.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Presenter.Observers {

	public interface IItemFusingObserver : IWaitingTimeObserver{
		void FusingFinished();
	}

}
