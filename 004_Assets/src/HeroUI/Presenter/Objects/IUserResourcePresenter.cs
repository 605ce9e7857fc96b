/*
 * A resource presenter that is itself a change observer and lets further change observers register
 * and unregister.
 */
namespace HeroUI.Presenter.Objects {

	public interface IUserResourcePresenter : IResourcePresenter, IUserResourceChangeObserver {

		void ListenChange(IUserResourceChangeObserver observer);
		void UnlistenChange(IUserResourceChangeObserver observer);
	}

}
