/*
 * Receives a parameterless notification that item fusing has started.
 */
namespace HeroUI.Presenter.Observers {

	public interface IItemStartFusingObserver {
		void OnItemFusingStarted();
	}

}
