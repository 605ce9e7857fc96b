/*
 * Drives the inventory screen, with tabs for items, upgrades, consumables and shards. It sits
 * between the state machine, the view prefab, the data presenter and the action presenter. The
 * view is created lazily, and on entry it is shown, reset and filled with items. When the
 * out-transition finishes the view is destroyed, and the next Show rebuilds it. Selling goes
 * through a confirmation popup; on confirm it performs the action, then reloads the list at the
 * same scroll position and reselects by id. While the screen is shown it also listens to the
 * forge, so the item list refreshes when fusing starts and finishes.
 */
using System;
using System.Collections.Generic;
using HeroUI.Inventory.Views;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using UnityEngine;

namespace HeroUI.Screens.Inventory
{
	public class InventoryScreen : TransitioningScreen, IUIStateHandler<AnimationInformation>, IItemStartFusingObserver, IItemFusingObserver
	{
		InventoryScreenView _view;
		IUIExecutor _executor = null;
		IViewPresenter _presenter;
		IActionPresenter _actions;
		IUnityResourceInstantiator _uiFactory;
		private IPopupFactory _popupFactory;
		/// <summary>
		/// Holds the item whose fusing events this screen listens to, so that the listener can be
		/// removed later.
		/// </summary>
		private IItemPresenter fusingItem = null; //Needed for unlisten fusing starts 

		public InventoryScreen(IViewPresenter presenter, IUIExecutor executor, IActionPresenter actions, IUnityResourceInstantiator uiFactory, IPopupFactory popupFactory)
		{
			_executor  = executor;
			_presenter = presenter;
			_uiFactory = uiFactory;
			_actions = actions;
			_popupFactory = popupFactory;

			// The view is built in the constructor so the tween properties below have a view to
			// read from before the first Show.
			CreateViewIfNull();
		}

		protected override UITweener transitionInTween 
		{
			get {return _view.BuildUpTween;} 
			// The setter ignores its value; the tweens always come from the current view.
			set {}
		}
		
		protected override UITweener transitionOutTween
		{
			get {return _view.BuildDownTween;} 
			set {}
		}
		
		public void OnEntry()
		{
			// Plain entry is treated as entry with zero delay.
			OnEntryWithArguments(new AnimationInformation(0, false));
		}
		
		public void OnEntryWithArguments(AnimationInformation animationInfo)
		{
			// Show must run before Reset and LoadInventory, because it recreates the view if a
			// finished out-transition destroyed it.
			Show(animationInfo.Delay);
			_view.Reset();
			LoadInventory();
		}
		
		public void OnExit(bool IsReentry)
		{
			_view.Deselect();
			StopListenForFusion();
			
			// On re-entry the outro is skipped and the view stays visible; only the selection and
			// fusion listeners are cleared.
			if(!IsReentry) {
				ShowTransitionOutAnimation();
			}
		}
		
		public bool CloseRequest ()
		{
			return true;
		}
		
		public void Show(float delay)
		{
			CreateViewIfNull();
			
			_view.ScreenViewHook.Show();
			ShowTransitionInAnimation(delay);
			StartListenForFusion();
		}

		void LoadInventory(List<IItemPresenter> items, bool keepPosition = false, string itemId = "")
		{
			// Returns early when the view is already destroyed, for example when fusing finishes
			// after the screen has closed.
			if(_view == null)
			{
				return;
			}


			// The list is sorted in place by ascending rarity, so the presenter's list itself is
			// reordered.
			items.Sort(delegate(IItemPresenter a, IItemPresenter b) {
				return a.RarityLevel.CompareTo(b.RarityLevel);
			});

			_view.ShowInventory(items, keepPosition, itemId);
		}

		void LoadInventory(bool keepPosition = false)
		{
			LoadInventory(_presenter.GetItems(), keepPosition, string.Empty);
		}

		private void LoadUpgrades(List<IUpgradePresenter> upgrades, bool keepPosition = false, string upgradeId = "")
		{
			upgrades.Sort(delegate(IUpgradePresenter a, IUpgradePresenter b) {
				return a.QualityLevel.CompareTo(b.QualityLevel);
			});

			_view.ShowUpgrades(upgrades, keepPosition, upgradeId);
		}
		
		private void LoadUpgrades(bool keepPosition = false, string upgradeId = "")
		{
			LoadUpgrades(_presenter.GetGroupedUpgrades(), keepPosition, upgradeId);
		}

		private void LoadConsumables(bool keepPosition = false, string consumableId = "")
		{
			LoadConsumables(_presenter.GetConsumables(), keepPosition, consumableId);
		}

		private void LoadConsumables(List<IConsumablePresenter> consumables, bool keepPosition = false, string upgradeId = "" )
		{
			// Consumables and resources are shown in presenter order; only items and upgrades get
			// sorted.
			_view.ShowConsumables(consumables, keepPosition, upgradeId);
		}


		private void LoadShards(bool keepPosition = false, string resourceId = "")
		{
			LoadShards(_presenter.GetPlayerResources(), keepPosition, resourceId);
		}

		private void LoadShards(List<IUserResourcePresenter> resources, bool keepPosition = false, string resourceId = "")
		{
			_view.ShowResources(resources, keepPosition, resourceId);
		}

		void OnItemsTabSelected()
		{
			LoadInventory();
		}

		private void OnConsumablesTabSelected()
		{
			LoadConsumables();
		}

		private void OnShardsTabSelected()
		{
			LoadShards();
		}

		private void OnUpgradesTabSelected()
		{
			LoadUpgrades();
		}
		
		public void OnClose()
		{
			// Closing unregisters from the forge and drops the item listener here, besides the
			// cleanup in OnExit.
			_executor.CloseState();
			_presenter.GetForgeStatusObserver().UnRegisterStartFusingObserver(this);
			if(fusingItem != null)
			{
				fusingItem.UnlistenFusing(this);
				fusingItem = null;
			}
		}
		
		protected override void ShowTransitionOutAnimation()
		{
			base.ShowTransitionOutAnimation();
			_view.ScreenViewHook.Hide();
		}
		
		protected override void OnTransitionInAnimFinished()
		{
			_view.AdjustTabHeight();
			_view.ScreenViewHook.FinishShow();
			base.OnTransitionInAnimFinished();
		}
		
		protected override void OnTransitionOutFinished()
		{
			// The view is destroyed and set to null; CreateViewIfNull rebuilds it on the next
			// Show.
			if(_view != null)
			{
				HideView();
				UnityEngine.GameObject.Destroy(_view.gameObject);
				_view = null;
			}
			
			base.OnTransitionOutFinished();

		}

		private IItemPresenter _item;
		public void OnSelectInventoryItem(IItemPresenter item)
		{
			_item = item;
			_view.SelectInventoryItem(item);
		}


		private IUpgradePresenter _upgrade;
		public void OnSelectInventoryUpgrade(IUpgradePresenter upgrade)
		{
			_upgrade = upgrade;
			_view.SelectInventoryUpgrade(upgrade);
		}

		public void OnSelectInventoryConsumable(IConsumablePresenter consumable)
		{
			_view.SelectInventoryConsumable(consumable);
		}

		public void OnSelectInventoryResource(IResourcePresenter resource)
		{
			_view.SelectInventoryResource(resource);
		}

		void HideView()
		{
			_view.ScreenViewHook.FinishHide();
		}

		void SellUpgrade()
		{
			// Uses the last selected upgrade, which can be null; ConfirmSellUpgrade then returns
			// without acting.
			_popupFactory.ShowSellCardPopup(_upgrade, ConfirmSellUpgrade, CancelSell);
		}

		public void ConfirmSellUpgrade()
		{
			if(_upgrade == null) {
				return;
			}
			// The id is read before selling, because DeselectUpgrade clears _upgrade.
			var lastUpgradeId = _upgrade.Id; 
			var e = new Hero.Tracking.TrackSellData(_upgrade); e.send();
			_actions.SellUpgrade(_upgrade);
			DeselectUpgrade();
			var upgrades = _presenter.GetGroupedUpgrades();
			LoadUpgrades(upgrades, true, lastUpgradeId);
			// After the list shrinks, the scroll bounds are recomputed so the table doesn't stay
			// scrolled past its end.
			_view.ScrollTableView.InvalidateBounds();
			_view.ScrollTableView.RestrictWithinBounds(false);
			// _upgrade is pointed at the group with the same id in the new list, or null if none
			// remains; the view selection stays cleared.
			_upgrade = upgrades.Find(u => u.Id == lastUpgradeId);
		}

		public void OnSell(InventoryTab tab)
		{
			// Every tab other than Items goes down the upgrade-selling path.
			if(tab == InventoryTab.Items)
			{
				SellItem();
			}
			else
			{
				SellUpgrade();
			}
		}

		void SellItem()
		{
			_popupFactory.ShowSellItemPopup(_item, ConfirmSellItem, CancelSell);
		}

		public void CancelSell()
		{
			
		}

		public void ConfirmSellItem(IItemPresenter item)
		{
			if(item == null) {
				return;
			}
			var lastItemId = item.Id;
			var e = new Hero.Tracking.TrackSellData(item); e.send();
			_actions.SellItem(item);
			DeselectItem();
			var items = _presenter.GetItems();
			LoadInventory(items, true, lastItemId);
			_view.ScrollTableView.InvalidateBounds();
			_view.ScrollTableView.RestrictWithinBounds(false);
			// Matching uses ContainsId, so _item becomes an entry in the new list that still holds
			// the sold id, or null if none does.
			_item = items.Find(u => u.ContainsId(lastItemId));
			NGUITools.PlaySound(_view.SellItemSound);
		}

		private void DeselectItem()
		{
			_view.Deselect();
			_item = null;
		}

		private void DeselectUpgrade()
		{
			_view.Deselect();
			_upgrade = null;
		}

		void CreateViewIfNull()
		{
			if(_view != null)
			{
				return;
			}
			
			// The prefab is created inactive under the root panel and stays hidden until
			// ScreenViewHook.Show runs.
			GameObject go = UnityEngine.Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.INVENTORY_PANEL)) as GameObject;
			go.transform.SetParent(UiUtils.RootPanel.transform, false);
			go.SetActive(false);
			_view = go.GetComponent<InventoryScreenView>();
			// Handlers are attached once per view instance; each instance is destroyed with its
			// subscriptions, so they are not attached twice.
			_view.OnClose += OnClose;
			_view.OnSelectInventoryItem += OnSelectInventoryItem;
			_view.OnSelectInventoryUpgrade += OnSelectInventoryUpgrade;
			_view.OnSelectInventoryConsumable += OnSelectInventoryConsumable;
			_view.OnSelectInventoryResource += OnSelectInventoryResource;
			_view.OnSell += OnSell;
			_view.OnUpgradesTabSelected += OnUpgradesTabSelected;
			_view.OnItemsTabSelected += OnItemsTabSelected;
			_view.OnConsumablesTabSelected += OnConsumablesTabSelected;
			_view.OnShardsTabSelected += OnShardsTabSelected;
			_view.Init(_presenter, _uiFactory);
			_view.DetailedInfoWidget.Init(_uiFactory, _presenter);
		}

		private void StartListenForFusion()
		{			
			DebugLog.Warning("InventoryScreen: Start listening for fusion");
			// Listens to the item that is already fusing, if any, and also registers with the
			// forge for fusing that starts later.
			fusingItem = _presenter.GetItemUpgrading() as IItemPresenter;
			if(fusingItem != null)
			{
				fusingItem.ListenFusing(this);
			}				

			_presenter.GetForgeStatusObserver().RegisterStartFusingObserver(this);
		}

		private void StopListenForFusion()
		{
			DebugLog.Warning("InventoryScreen: Stopping listening for fusion");
			// Unsubscribes from both the stored item and the presenter's current one, because the
			// fusing item may have changed since listening began.
			if(fusingItem != null)
			{
				fusingItem.UnlistenFusing(this);
				fusingItem.UnlistenFusingStarted(this);
				DebugLog.Warning("InventoryScreen: Stopping listening for fusion on old Item");
			}
			// After this, fusingItem refers to the current fusing item, or null, rather than being
			// cleared.
			fusingItem = _presenter.GetItemUpgrading() as IItemPresenter;
			if(fusingItem != null)
			{
				fusingItem.UnlistenFusing(this);
				fusingItem.UnlistenFusingStarted(this);
				DebugLog.Warning("InventoryScreen: Stopping listening for fusion on new Item");
			}
			_presenter.GetForgeStatusObserver().UnRegisterStartFusingObserver(this);
			
		}	

		public void OnItemFusingStarted()
		{
			DebugLog.Warning("InventoryScreen: OnItemFusingStarted");
			if(fusingItem != null)
			{
				// The listener moves from the previously stored item to the item the presenter now
				// reports as fusing.
				fusingItem.UnlistenFusing(this);
			}
			fusingItem = _presenter.GetItemUpgrading() as IItemPresenter;
			if(fusingItem == null)
			{
				Alsanor.Services.ErrorAnalytics.Log.Error("OnItemFusingStarted but no item is fusing");
				return;
			}
			
			fusingItem.ListenFusing(this);	
		}

		public void FusingFinished()
		{
			if(fusingItem != null)
			{
				fusingItem.UnlistenFusing(this);
			}
			// The list reloads at the same scroll position; fusingItem keeps its reference even
			// though its listener was removed.
			LoadInventory(true);
		}
		
		public void RemainingTimeChanged()
		{

		}

		public void Dispose()
		{
		}
	}
}
