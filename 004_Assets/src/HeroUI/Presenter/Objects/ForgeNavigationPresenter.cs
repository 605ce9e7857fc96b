using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// The forge button's presenter: refreshes when an item starts forging, is bought or equipped, or the resources
	/// change.
	/// </summary>
	public class ForgeNavigationPresenter : NavigationPresenter,
		IItemStartFusingObserver, IItemPurchaseObserver, IItemEquipObserver, ISupplyChangeObserver
	{
		/// <summary>
		/// The four registrations are made once, at construction, and this class never undoes them.
		/// </summary>
		public ForgeNavigationPresenter(IPresenterSource source)
		{
			source.RegisterFusionStartOfAllItems(this);
			source.RegisterItemPurchase(this);
			source.RegisterItemEquip(this);
			source.RegisterSupplyChange(this);
		}

		public void OnItemFusingStarted()
		{
			Refresh();
		}

		public void OnItemPurchase()
		{
			Refresh();
		}

		public void OnItemEquip()
		{
			Refresh();
		}

		/// <summary>
		/// The amount is ignored, because any change of supply triggers a refresh.
		/// </summary>
		public void OnSupplyChanged(int amount)
		{
			Refresh();
		}
	}
}
