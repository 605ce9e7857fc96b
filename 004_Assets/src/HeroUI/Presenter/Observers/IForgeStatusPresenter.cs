/*
 * Acts as a forge status hub: it is itself a waiting-time, fusing-start and fusing observer, it
 * lets separate start-fusing and fusing observers register and unregister, and it reports whether
 * any item is upgrading.
 */
namespace HeroUI.Presenter.Observers {

	public interface IForgeStatusPresenter : HeroUI.Presenter.Objects.IWaitingTimeObserver, IItemStartFusingObserver, IItemFusingObserver {
		bool IsAnyItemUpgrading { get; }

		void RegisterStartFusingObserver(IItemStartFusingObserver listener);

		void UnRegisterStartFusingObserver(IItemStartFusingObserver listener);

		void RegisterFusingObserver(IItemFusingObserver listener);

		void UnRegisterFusingObserver(IItemFusingObserver listener);
	}

}
