using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// The drill sergeant button's presenter: refreshes when a training card is started, finished, applied or bought,
	/// or the resources change.
	/// </summary>
	public class DrillSgtNavigationPresenter : NavigationPresenter,
		IRegimentUpgradeObserver, IUpgradePurchaseObserver, ISupplyChangeObserver
	{
		/// <summary>
		/// Subscribes for its whole lifetime. Every notification refreshes the button and ignores
		/// the regiment, upgrade and amount passed in.
		/// </summary>
		public DrillSgtNavigationPresenter(IPresenterSource source)
		{
			source.RegisterUpgrading(this);
			source.RegisterUpgradePurchase(this);
			source.RegisterSupplyChange(this);
		}

		public void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
			Refresh();
		}

		public void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
			Refresh();
		}

		public void UpgradeApplied(IRegimentPresenter regiment)
		{
			Refresh();
		}

		public void OnUpgradePurchase()
		{
			Refresh();
		}

		public void OnSupplyChanged(int amount)
		{
			Refresh();
		}
	}
}
