/*
 * Fills a sell popup. ShowItemWithCost or ShowUpgradeWithCost creates a cost widget under
 * CostAnchor and either an item slot or a training card under ItemAnchor, then shows the object's
 * sell rewards through UpdateQuantity. UpdateQuantity can be called again to change the amount,
 * but only after one of the two Show methods, because it uses the cost widget they create.
 */
using UnityEngine;

namespace HeroUI.Widgets
{
	public class SellObjectPopupContentWidget : UIWidget<SellObjectPopupContentWidget> 
	{
		public UnityEngine.Transform ItemAnchor;
		public UnityEngine.Transform CostAnchor;
		public TrainingCardPortraitWidget CardWidget { get; private set; }
		public ItemSlotWidget ItemWidget { get; private set; }

		public UILabel MiddleLabel;
		
		private CostWidget _costWidget;

		public void ShowItemWithCost(HeroUI.Presenter.Objects.IItemPresenter item, IUnityResourceInstantiator factory)
		{
			_costWidget = factory.GetInstance<CostWidget>();
			// SetParent keeps the world position by default, so the local position is reset to
			// place the widget exactly on the anchor.
			_costWidget.gameObject.transform.SetParent(CostAnchor);
			_costWidget.gameObject.transform.localPosition = UnityEngine.Vector3.zero;

			ItemWidget = factory.GetInstance<ItemSlotWidget>();
			ItemWidget.gameObject.transform.SetParent(ItemAnchor);
			ItemWidget.gameObject.transform.localPosition = UnityEngine.Vector3.zero;
			ItemWidget.ShowItem(item, new ItemDisplayOptions
			{
				KeepImprovementHidden = true, //we should hide any active improvement slots.
				ShowCounter = true, //we want to show the counter on the items.
			});

			MiddleLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.PopupSellPrepositionFor());

			UpdateQuantity(item.SellRewards);
		}

		public void UpdateQuantity(System.Collections.Generic.IEnumerable<HeroUI.Presenter.Objects.ICostPresenter> cost, int amount = 1, int max = 1)
		{
			// Whichever of ItemWidget and CardWidget has been created gets the new count, and the
			// cost widget receives the amount together with the cost list.
			if(ItemWidget != null)
				ItemWidget.UpdateCount(amount);

			if(CardWidget != null)
				CardWidget.UpdateCount(amount);

			_costWidget.SetCostPresenter(cost, amount);
		}
		
		public void ShowUpgradeWithCost(HeroUI.Presenter.Objects.IUpgradePresenter item, IUnityResourceInstantiator factory)
		{
			_costWidget = factory.GetInstance<CostWidget>();
			_costWidget.gameObject.transform.SetParent(CostAnchor);
			_costWidget.gameObject.transform.localPosition = UnityEngine.Vector3.zero;

			CardWidget = factory.GetInstance<TrainingCardPortraitWidget>();
			CardWidget.gameObject.transform.SetParent(ItemAnchor);
			CardWidget.gameObject.transform.localPosition = UnityEngine.Vector3.zero;
			CardWidget.Show(item, new TrainingCardDisplayOptions {
				ShowCounter = true, //we want to show the counter on the items.
			});

			MiddleLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.PopupSellPrepositionFor());

			UpdateQuantity(item.SellRewards);
		}
	}
}
