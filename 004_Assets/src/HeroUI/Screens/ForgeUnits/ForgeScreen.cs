/*
 * Forge screen state: it lists unlocked regiments and inventory items, tracks one selected item
 * with an optional owning regiment, and starts forging through the purchase flow. The three entry
 * overloads and OnEntry all lead to EntryWithAnimationParams, which builds the view only while
 * _isShown is false. OnExit resets that flag, clears selections and unregisters observers.
 * Starting a forge opens the progress screen and records _currentForging, which a later OnEntry
 * uses to detect a finished forge.
 */
using System;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using HeroUI.Screens.Forge;

namespace HeroUI.Screens.ForgeUnits
{
	public class ForgeScreen : TransitioningScreen, IUIStateHandler<AnimationInformation>, IUIStateHandler<IItemPresenter>, 
	IUIStateHandler<IRegimentPresenter, IItemPresenter>, IItemStartFusingObserver, IRegimentUpgradeObserver
	{
		private IForgeStatusPresenter _forgeStatusObserver;
		private ForgeScreenView _view;
		private IItemPresenter _item;
		private IItemPresenter _currentForging;
		private IRegimentPresenter _regiment;
		private ScreenServices _services;
		private bool _isShown;

		public ForgeScreen(ScreenServices services)
		{
			_services = services;
			// The view is created here, so the tween getters and other members can use _view from
			// the start.
			_forgeStatusObserver = _services.ViewPresenter.GetForgeStatusObserver();
			CreateViewIfNull();
		}

		protected override UITweener transitionInTween
		{
			get { return _view.BuildUpTween; }
			set { }
		}

		protected override UITweener transitionOutTween
		{
			get { return _view.BuildDownTween; }
			set { }
		}

		public void OnEntry()
		{
			var upgradingItem = _services.ViewPresenter.GetItemUpgrading();

			_services.ViewPresenter.ListenUpgradeState(this);

			// Nothing is upgrading, yet a forging item is remembered, so the forge finished while
			// the screen was away. The item is refreshed and animated, and reselected only if it
			// is still the selected one.
			if (upgradingItem == null && _currentForging != null && _item != null)
			{
				var regiment = _currentForging.GetEquippedBy();

				var item = _services.ViewPresenter.GetItem(_currentForging.Id);

				_view.UpdateItem(item);
				_view.AnimateItem(item);

				// Cleared so a finished forge is handled only once.
				_currentForging = null;

				if (regiment != null)
				{
					if (_item.Id == item.Id)
					{
						OnSelectRegimentItem(regiment, item);
					}
				}
				else
				{
					if (_item.Id == item.Id)
					{
						OnSelectInventoryItem(item);
					}
				}
			}

			_forgeStatusObserver.RegisterStartFusingObserver(this);

			// Plain entry never plays the build-in tween.
			EntryWithAnimationParams(false, 0.0f);
		}

		public void OnEntryWithArguments(AnimationInformation animationInfo)
		{
			_forgeStatusObserver.RegisterStartFusingObserver(this);
			_services.ViewPresenter.ListenUpgradeState(this);

			EntryWithAnimationParams(animationInfo.ShowBuildInAnimation, animationInfo.Delay);

			var regiment = _services.ViewPresenter.SelectedRegiment;
			if (regiment != null)
			{
				_view.TeleportToRegiment(regiment.RegimentPresenter);
			}
		}

		public void OnEntryWithArguments(IItemPresenter item)
		{
			_forgeStatusObserver.RegisterStartFusingObserver(this);
			_services.ViewPresenter.ListenUpgradeState(this);

			CreateViewIfNull();

			// Only the first entry stores the item and runs OnEntry; a re-entry while shown skips
			// straight to selection.
			if (!_isShown)
			{
				_item = item;
				OnEntry();
			}

			// Skipped when the regiment overload has already set _regiment.
			if(_regiment == null)
			{
				OnSelectInventoryItem(item);
				_view.TeleportToArmoryItem(item);
			}

			ShowTransitionInAnimation(.3f);
		}

		private void EntryWithAnimationParams(bool animate, float animationDelay)
		{
			CreateViewIfNull();

			// The scroll position is reset before and after loading, then the progress screen is
			// reopened if a forge is running.
			if (!_isShown)
			{
				ShowView();
				_view.ScrollTableView.ResetPosition();
				LoadRegiments();
				LoadInventory(false);
				_view.ScrollTableView.ResetPosition();
				LoadCurrentForging();

				if (animate)
				{
					ShowTransitionInAnimation(animationDelay);
				}
			}

			HighlightSelectedRegimentOrItem();
		}

		public void OnEntryWithArguments(IRegimentPresenter regiment, IItemPresenter item)
		{
			_forgeStatusObserver.RegisterStartFusingObserver(this);

			if (!_isShown)
			{
				// Set before the call below. E.g. on a fresh entry with regiment R and item I, the
				// item overload sees _regiment == R and skips inventory selection; then the
				// teleport to R and OnSelectRegimentItem(R, I) follow.
				_regiment = regiment;

				OnEntryWithArguments(item);
				_view.TeleportToRegiment(regiment);
			}

			OnSelectRegimentItem(regiment, item);
		}

		public void OnExit(bool IsReentry)
		{
			// The selection, _regiment and _isShown are cleared so the next entry rebuilds the
			// view; the view itself is hidden later, when the out transition finishes.
			DeselectItem();
			_services.ViewPresenter.UnlistenUpgradeState(this);

			_regiment = null;

			_isShown = false;
			_forgeStatusObserver.UnRegisterStartFusingObserver(this);
			_view.UnregisterObservers();

			_view.ClearInventorySelection();
			_view.ClearRegimentItemsSelection();

			ShowTransitionOutAnimation();
		}

		public bool CloseRequest()
		{
			return true;
		}

		protected override void OnTransitionInAnimFinished()
		{
			base.OnTransitionInAnimFinished();
		}

		protected override void OnTransitionOutFinished()
		{
			HideView();
			base.OnTransitionOutFinished();
		}

		#region Rendering
		private void LoadRegiments()
		{
			_view.ShowRegiments(_services.ViewPresenter.GetUnlockedPlayerRegiments());
		}

		private void LoadInventory(bool keepPosition = false)
		{
			_view.ShowInventory(_services.ViewPresenter.GetItems(), keepPosition);
		}

		private void LoadCurrentForging()
		{
			var currentForging = _services.ViewPresenter.GetItemUpgrading();
			if (currentForging != null)
			{
				ShowCurrentForging(currentForging);
			}
		}

		private void CreateViewIfNull()
		{
			if (_view != null)
			{
				return;
			}

			var generatedView = UnityEngine.Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.FORGE_PANEL)) as UnityEngine.GameObject;

			generatedView.transform.SetParent(UiUtils.RootPanel.transform, false);
			// Created inactive and parented under the root panel without keeping its world
			// position; ShowView displays it later.
			generatedView.SetActive(false);
			_view = generatedView.GetComponent<ForgeScreenView>();
			_view.Init(_services.ViewPresenter, _services.UiFactory);
		}

		private void ShowView()
		{
			// Handlers are hooked only on the first show; _isShown is set true either way.
			if (!_isShown)
			{
				HookActions();
				_view.Show();
			}
			_isShown = true;
		}

		private void HookActions()
		{
			// Unhooking first keeps one subscription per handler even if hooking runs twice, since
			// removing an absent handler does nothing.
			UnhookActions();
			_view.OnSelectRegimentItem += OnSelectRegimentItem;
			_view.OnSell += OnSellItem;
			_view.OnUpgrade += UpgradeItem;
			_view.OnSelectInventoryItem += OnSelectInventoryItem;
			_view.OnSelectEquippableRegiment += OnSelectEquippableRegiment;
		}

		private void HideView()
		{
			_view.Hide();
			UnhookActions();
		}

		private void UnhookActions()
		{
			_view.OnSelectRegimentItem -= OnSelectRegimentItem;
			_view.OnSell -= OnSellItem;
			_view.OnUpgrade -= UpgradeItem;
			_view.OnSelectInventoryItem -= OnSelectInventoryItem;
			_view.OnSelectEquippableRegiment -= OnSelectEquippableRegiment;
		}
		#endregion

		private void UpgradeItem()
		{
			// Passes _item as it stands; ConfirmUpgradeItem returns early if the selection has
			// been cleared by then.
			_services.Purchases.PurchaseUpgradeItem(_item, ConfirmUpgradeItem, CancelUpgradeItem);
		}

		/// <summary>
		/// Stores both fields, so later highlights and upgrades target this regiment's item; the
		/// regiment is also set as selected on the action presenter.
		/// </summary>
		public void OnSelectRegimentItem(IRegimentPresenter regiment, IItemPresenter item)
		{
			_item = item;
			_regiment = regiment;

			_view.SelectEquippedItem(item);
			_view.SelectRegiment(regiment, item);
			_services.ActionPresenter.SetSelectedRegiment(regiment);
		}

		public void OnSelectInventoryItem(IItemPresenter item)
		{
			_item = item;
			// A null _regiment marks the selection as an inventory item for
			// HighlightSelectedRegimentOrItem and OnItemFusingStarted.
			_regiment = null;

			_view.SelectInventoryItem(item);
			_view.HideRegiment();
		}

		public void OnSellItem()
		{
			new SellItemPopup(
				_services.UiFactory,
				NamingConventions.Localization.PopupSellItemTitle(),
				NamingConventions.Localization.PopupSellItemDescription(),
				"Barracks_Button_Sell_Confirm",
				_item, ConfirmSellItem, CancelSellItem);
		}

		public void CancelSellItem()
		{
		}

		public void ConfirmSellItem(IItemPresenter item)
		{
			// Null is ignored. After selling, the selection is cleared, the inventory is reloaded
			// keeping its scroll position, and the scroll bounds are recomputed.
			if (item == null)
				return;

			_services.ActionPresenter.SellItem(item);
			DeselectItem();
			LoadInventory(true);
			_view.ScrollTableView.InvalidateBounds();
			_view.ScrollTableView.RestrictWithinBounds(false);
		}

		private void DeselectItem()
		{
			_view.DeselectItem();
			_item = null;
		}

		/// <summary>
		/// Starts the forge, opens the progress screen, and reselects the item in its current
		/// context to refresh the view. Then it disables the upgrade button.
		/// </summary>
		private void ConfirmUpgradeItem()
		{
			if (_item == null) return;
			_services.ActionPresenter.ForgeItem(_item);
			ShowCurrentForging(_item);
			if (_regiment != null)
			{
				OnSelectRegimentItem(_regiment, _item);
			}
			else
			{
				OnSelectInventoryItem(_item);
			}
			_view.Upgrade.Disable();
		}

		private void CancelUpgradeItem()
		{
		}

		private void OnSelectEquippableRegiment(IRegimentPresenter regiment)
		{

		}

		/// <summary>
		/// Given to the progress screen as its tap callback; a null regiment means an inventory
		/// item.
		/// </summary>
		private void OnItemTapped(IRegimentPresenter reg, IItemPresenter item)
		{
			_item = item;
			if (reg == null)
			{
				OnSelectInventoryItem(item);
				_view.TeleportToArmoryItem(item);
			}
			else
			{
				OnSelectRegimentItem(reg, item);
				_view.TeleportToRegiment(reg);
			}
		}

		#region Progress
		private void ShowCurrentForging(IItemPresenter item)
		{
			_currentForging = item;
			_services.UIStateMachine.OpenCurrentForging(item, OnItemTapped);
		}
		#endregion

		/// <summary>
		/// Reselects the stored item in its regiment or inventory context; with no selected item,
		/// it only makes sure the view is shown.
		/// </summary>
		private void HighlightSelectedRegimentOrItem()
		{
			if (_item != null)
			{
				if (_regiment != null)
				{
					OnSelectRegimentItem(_regiment, _item);
				}
				else
				{
					OnSelectInventoryItem(_item);
				}
			}
			else
			{
				ShowView();
			}
		}

		/// <summary>
		/// Reapplies the item's highlight in its context whenever any fusing starts; with no
		/// selection it does nothing.
		/// </summary>
		public void OnItemFusingStarted()
		{
			if (_item == null)
			{
				return;
			}
			
			if (_regiment == null)
			{
				_view.SelectInventoryItem(_item);
			}
			else
			{
				_view.SelectEquippedItem(_item);
			}
		}

		public void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
		}

		public void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
		}

		public void UpgradeApplied(IRegimentPresenter regiment)
		{
			// Only an upgrade to the selected regiment, matched by Id, refreshes that selection.
			if (_regiment != null && regiment.Id == _regiment.Id)
			{
				OnSelectRegimentItem(_regiment, _item);
			}
		}

		public void RemainingTimeChanged()
		{
		}

		public void Dispose() {}
	}
}
