using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// The barracks button's presenter: refreshes when an item is equipped, a regiment promoted or bought, or the
	/// resources change (items, promotions and regiments may become affordable).
	/// </summary>
	public class BarracksNavigationPresenter : NavigationPresenter,
		IItemEquipObserver, IRegimentPromotionObserver, IRegimentPurchaseObserver, ISupplyChangeObserver
	{
		/// <summary>
		/// Subscribes for its whole lifetime. Every notification only refreshes the button; the
		/// regiment, id and amount passed in are ignored.
		/// </summary>
		public BarracksNavigationPresenter(IPresenterSource source)
		{
			source.RegisterItemEquip(this);
			source.RegisterPromotion(this);
			source.RegisterRegimentPurchase(this);
			source.RegisterSupplyChange(this);
		}

		public void OnItemEquip()
		{
			Refresh();
		}

		public void PromotionFinished(IRegimentPresenter regiment)
		{
			Refresh();
		}

		public void OnRegimentPurchase(string regimentId)
		{
			Refresh();
		}

		public void OnSupplyChanged(int amount)
		{
			Refresh();
		}
	}
}
