/*
 * Drives the drill sergeant training screen. It builds the panel prefab once, loads unlocked
 * regiments into a TrainingUnitScreen sub-screen, and routes grid clicks, card-set choices and
 * consumable buttons to popups and action presenter calls. Entry paths run Show only while
 * _isShown is false, subscribe to upgrade-state events and then select a regiment; OnExit without
 * reentry undoes this. The selection lives in _regiment and _upgrade and is pushed into the
 * sub-screen on each select. Upgrade events reload the grid and card sets, and flash the stats
 * that changed since the last snapshot.
 */
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using HeroUI.Consumables;
using HeroUI.Widgets;
using System;
using System.Collections.Generic;
using UnityEngine;
using HeroUI.Tooltips;

namespace HeroUI.Screens.DrillSergeant
{
	public class DrillSergeantScreen : TransitioningScreen, 
		IUIStateHandler<IRegimentPresenter>, 
		IUIStateHandler<AnimationInformation>, 
		IUIStateHandler<IRegimentPresenter, IUpgradePresenter>,
		IRegimentUpgradeObserver
	{
		private DrillSergeantScreenView _view;
		private TrainingUnitScreen _unitScreen;
		private ScreenServices _services;
		private IRegimentPresenter _regiment;
		/// <summary>
		/// The "before" side of the stat comparison; it is taken on every SelectRegiment and again
		/// after each flash in UpgradeFinished.
		/// </summary>
		private IStatsPresenter _regimentStatsBeforeUpgradeApplied;
		private IUpgradePresenter _upgrade;
		private IViewPresenter _viewPresenter;
		private IUserResourcePresenter _hcSupply;
		private IUserResourcePresenter _resourcePresenter;
		private ITooltipManager _tooltipManager;
		/// <summary>
		/// Set at the end of Show and cleared only by OnExit without reentry. It stops the entry
		/// paths from rebuilding a screen that is already showing.
		/// </summary>
		private bool _isShown;

		public DrillSergeantScreen (ScreenServices services, IViewPresenter viewPresenter, ITooltipManager tooltipManager)
		{
			_services = services;
			_viewPresenter = viewPresenter;
			_tooltipManager = tooltipManager;
			// The view is built here so that the transition tween properties have a view to read
			// before any entry call.
			CreateViewIfNull ();
		}

		/// <summary>
		/// The tweens always come from the view, and the empty setter discards any assignment.
		/// </summary>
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

		public void Destroy()
		{
		}

		#region Transition & Show/Hide

		/// <summary>
		/// Shows the screen with fresh regiments only if it is not already shown, then plays the
		/// build-in tween after the delay if asked, even when the screen was already shown.
		/// </summary>
		void EntryWithAnimationParams(bool animate, float animationDelay)
		{
			var regiments = _services.ViewPresenter.GetUnlockedPlayerRegiments();
			if (!_isShown)
			{
				Show(regiments);
			}

			if (animate)
				ShowTransitionInAnimation(animationDelay);
		}

		/// <summary>
		/// Forces the card sets to rebuild even though the regiment id has not changed, then snaps
		/// the scroll view to that regiment.
		/// </summary>
		void ReloadScreenContent(string regimentId, bool show = true)
		{
			var regiments = _services.ViewPresenter.GetUnlockedPlayerRegiments();
			var regiment = _services.ViewPresenter.GetRegiment(regimentId);

			if(show)
				Show(regiments);
			SelectRegiment(regiment, forceReloadUpdateCards: true);
			TeleportScrollViewTo(regiment, teleport: true);
		}

		public void OnEntry()
		{
			// Anything that MUST persist when changed from home to quests!
			_services.ViewPresenter.ListenUpgradeState(this);
			EntryWithAnimationParams(animate: false, animationDelay: 0);
		}

		public void OnEntryWithArguments(AnimationInformation animationInfo)
		{
			// Only use view presenter data when not showing already
			// If it is showing it is updated in the background and that
			// is not supported, because the display is finished instantly
			// to then load the new data and enable the entry-animation again...
			// using ViewPresenter data would mean to instantly display the new
			// stuff or the user needs to enter and leave the screen once to
			// update the content correctly (listener for background data updates
			// would also fix that)
			if ( _isShown ) { return; }
			// Anything that MUST persist when changed from home to quests!
			_services.ViewPresenter.ListenUpgradeState(this);
			EntryWithAnimationParams(animate: animationInfo.ShowBuildInAnimation, animationDelay: animationInfo.Delay);
		}

		/// <summary>
		/// Show inside EntryWithAnimationParams may auto-select a regiment on first entry; the
		/// explicit SelectRegiment after it overrides that choice.
		/// </summary>
		public void OnEntryWithArguments(IRegimentPresenter regiment)
		{
			EntryWithAnimationParams(animate: true, animationDelay: 0.3f);
			_services.ViewPresenter.ListenUpgradeState(this);
			SelectRegiment( regiment );
			TeleportScrollViewTo(regiment);
		}

		/// <summary>
		/// SelectUpgrade comes after SelectRegiment because SelectRegiment re-sends the old
		/// _upgrade to the sub-screen.
		/// </summary>
		public void OnEntryWithArguments(IRegimentPresenter regiment, IUpgradePresenter upgrade)
		{
			EntryWithAnimationParams(animate: true, animationDelay: 0.3f);
			_services.ViewPresenter.ListenUpgradeState(this);
			SelectRegiment( regiment );
			SelectUpgrade (upgrade);
			TeleportScrollViewTo(regiment);
		}

		/// <summary>
		/// On re-entry nothing is reset. A real exit clears the selection, stops listening, hides
		/// the view and closes the current popup; with _regiment null, the next SelectRegiment
		/// always rebuilds the card sets.
		/// </summary>
		public void OnExit(bool IsReentry)
		{
			if ( !IsReentry ) {
				_regiment = null;
				_upgrade = null;
				// Clean up any listeners that we don't need to respond to while we're not currently being displayed
				_services.ViewPresenter.UnlistenUpgradeState(this);
				DeselectUpgrade();
				_isShown = false;
				_view.Hide();
				HideUpgradeInformationPopup();
			}
		}

		public bool CloseRequest ()
		{
			return true;
		}

		#endregion

		protected override void OnTransitionInAnimFinished ()
		{
			base.OnTransitionInAnimFinished ();

		}

		protected override void OnTransitionOutFinished ()
		{
			// Hiding the view also closes the sub-screen and detaches the hooks before the base
			// class finishes the transition.
			HideView();
			base.OnTransitionOutFinished ();
		}

		void TeleportScrollViewTo(IRegimentPresenter regiment, bool teleport = true)
		{
			_unitScreen.TeleportScrollViewTo(regiment, teleport);
		}

		#region Initializing & Closing

		/// <summary>
		/// The order matters: the view exists before units load, and ShowView attaches the hooks
		/// before AutoSelectRegiment selects a regiment.
		/// </summary>
		void Show (List<IRegimentPresenter> regiments)
		{
			CreateViewIfNull ();
			LoadUnits(regiments);
			_view.UserCanApplyConsumable (_viewPresenter.HasConsumable());
			ShowView();
			AutoSelectRegiment(regiments);
			_isShown = true;

		}

		/// <summary>
		/// Priority: the first regiment with a claimable set, else currentSelection if it is not
		/// null, else the first regiment with an improvement available, else defValue. Example: for
		/// [A (improvement), B (claimable)] it returns B; with no claimable set and current C it
		/// returns C; with no current it returns A.
		/// </summary>
		private IRegimentPresenter GetClaimableRegiment(IEnumerable<IRegimentPresenter> regiments, IRegimentPresenter defValue, IRegimentPresenter currentSelection = null)
		{
			foreach (var regiment in regiments)
			{
				if(regiment.IsClaimableUpgradeSetAvailable())
					return regiment;
			}

			if (currentSelection != null)
				return currentSelection;

			foreach (var regiment in regiments)
			{
				if(regiment.IsUpgradeImprovementAvailable())
					return regiment;
			}

			return defValue;
		}

		/// <summary>
		/// A regiment remembered by the view presenter is kept unless another has a claimable set,
		/// and only this branch moves the scroll view. Otherwise the first regiment is the
		/// fallback, and regiments.First() is evaluated even when a claimable regiment wins.
		/// </summary>
		private void AutoSelectRegiment(IEnumerable<IRegimentPresenter> regiments)
		{
			if (_services.ViewPresenter.SelectedRegiment != null && _services.ViewPresenter.SelectedRegiment.RegimentPresenter != null)
			{
				var presenter = _services.ViewPresenter.SelectedRegiment.RegimentPresenter;
				presenter = GetClaimableRegiment(regiments, presenter, presenter);

				SelectRegiment(presenter);
				TeleportScrollViewTo(presenter);
			}
			else
			{
				var regiment = GetClaimableRegiment(regiments, regiments.First(), null);

				SelectRegiment(regiment);
			}
		}

		private void HideUpgradeInformationPopup()
		{
			_services.PopupFactory.CloseCurrentPopup();
		}

		void LoadUnits(List<IRegimentPresenter> regiments)
		{
			_unitScreen.LoadRegiments(regiments);
		}

		/// <summary>
		/// Runs once. It builds the prefab under the UI root, inactive, wires the consumable
		/// callbacks and builds the unit sub-screen. The consumables feature unlock is read only
		/// here, so the button states do not follow later unlocks.
		/// </summary>
		void CreateViewIfNull() {
			if (_view != null)
				return;
			
			GameObject objView = UnityEngine.Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.DRILL_SGT_PANEL)) as GameObject;
			objView.transform.SetParent (UiUtils.RootPanel.transform, false);
			objView.SetActive (false);
			_view = objView.GetComponent<DrillSergeantScreenView>();
			_view.OnOpenConsumablePopup = OnOpenConsumablePopupClicked;
			_view.OnConsumableLockedPressed = OnConsumableLockedClicked;

			bool consumablesUnlocked = _viewPresenter.IsFeatureUnlocked(FeatureType.Consumables);
			_view.ConsumablesButton.SetActive(consumablesUnlocked);
			_view.ConsumablesUnavailableButton.SetActive(!consumablesUnlocked);

			InitSubScreens();
		}

		private void InitSubScreens()
		{
			_unitScreen = new TrainingUnitScreen (_view.UnitInspection, _services.ViewPresenter, _services.UiFactory);
		}

		void ShowView()
		{
			Hook ();
			_view.Show();
		}

		void HideView()
		{
			_view.Hide ();
			_unitScreen.Close ();
			Unhook ();
		}

		#endregion

		#region Hooks

		/// <summary>
		/// Unhooks first, so that repeated Show calls cannot register the grid click twice. The
		/// card-set handlers are assigned with =, which replaces any delegate already stored there.
		/// </summary>
		void Hook()
		{
			Unhook ();
			if (_view != null && _view.UpgradeCardSets != null) 
			{
				_view.UpgradeCardSets._OnUpgradeSelected = OnUpgradeSelected;
				_view.UpgradeCardSets._OnFinishUpgradeSet = OnFinishUpgradeSet;
			}

			if (_unitScreen != null) {
				_unitScreen.RegisterToGrid(OnRegimentClick);
			}
		}

		void Unhook()
		{
			if (_view != null && _view.UpgradeCardSets != null) 
			{
				_view.UpgradeCardSets._OnUpgradeSelected -= OnUpgradeSelected;
				_view.UpgradeCardSets._OnFinishUpgradeSet -= OnFinishUpgradeSet;
			}

			if(_unitScreen != null)
			{
				_unitScreen.UnregisterFromGrid(OnRegimentClick);
			}
		}

		#endregion

		#region UI-Events

		/// <summary>
		/// The card sets rebuild only on a new regiment id or a forced reload; reselecting the same
		/// id only renews the stats snapshot and the sub-screen. regiment must be non-null, because
		/// its Id is read.
		/// </summary>
		void SelectRegiment(IRegimentPresenter regiment, bool forceReloadUpdateCards = false)
		{
			if (_regiment == null || regiment.Id != _regiment.Id || forceReloadUpdateCards)
			{
				_view.UpgradeCardSets.Show(_services.UiFactory, _services.ViewPresenter, regiment, true);
			}

			_regiment = regiment;
			
			// store initial stats
			_regimentStatsBeforeUpgradeApplied = _regiment.Stats;

			_unitScreen.SelectRegiment(_regiment);
			_unitScreen.SelectUpgrade(_upgrade);

			_services.ActionPresenter.SetSelectedRegiment(_regiment);
		}

		/// <summary>
		/// Clicking the regiment that is already selected does nothing. This needs _regiment to be
		/// set.
		/// </summary>
		void ToggleRegiment(IRegimentPresenter regiment)
		{
			if (_regiment.Id != regiment.Id)
			{
				SelectRegiment(regiment);
                _view.UpgradeCardSets.ScrollToFirstGreenDot();
			}
		}	

		void SelectUpgrade(IUpgradePresenter upgrade)
		{
			DebugLog.Debug("Drill:SelectUpgrade");
			_upgrade = upgrade;
			_unitScreen.SelectUpgrade(_upgrade);
		}

		void DeselectUpgrade()
		{
			_unitScreen.UnselectUpgrade ();
			_upgrade = null;
		}

		/// <summary>
		/// Matching ids deselect the upgrade; a null or different upgrade is selected instead.
		/// </summary>
		void ToggleUpgrade(IUpgradePresenter upgrade)
		{
			if (_upgrade != null && upgrade != null && _upgrade.Id == upgrade.Id)
			{
				DeselectUpgrade();
			}
			else 
			{
				SelectUpgrade (upgrade);
			}
		}

		public void OnRegimentClick(RegimentPortraitWidget widget)
		{
			// Cleared first so that SelectRegiment passes a null upgrade to the sub-screen.
			DeselectUpgrade ();
			ToggleRegiment(widget.Regiment);
		}

		public void OnFinishUpgradeSet(IRegimentUpgradeSetPresenter upgradeSet)
		{
			// The set is finished and the cards resorted only when the reward popup calls back,
			// and the lambda reads _regiment at that moment.
			_services.PopupFactory.ShowSetRewards(upgradeSet, _regiment, _unitScreen.StatWidgets, () => 
			{
				_services.ActionPresenter.FinishUpgradeSet(_regiment, upgradeSet);
				ReloadCardSets(resort: true);
			});
		}

		void OnOpenConsumablePopupClicked()
		{
			_services.PopupFactory.ShowConsumablePopup(_regiment, OnConsumablePopupClosed);
		}

		void OnConsumableLockedClicked(Vector3 worldPosition)
		{
			_tooltipManager.CreateTooltipIfNecessary(
				LocalizationManager.GetLocalizedString("ConsumableButton_ConsumablesNotUnlocked_TooltipText"),
				worldPosition
			);
		}

		void OnConsumablePopupClosed(bool didRegimentXpChange)
		{
			if (didRegimentXpChange && _regiment != null)
			{
				ReloadScreenContent(_regiment.Id);
			}
		}

		public void OnUpgradeSelected(IRegimentUpgradeSetPresenter upgradeSet, IRegimentUpgradeSetItemPresenter upgradeSetItem)
		{
			// Shows the training card for the full upgrade looked up by id and previews the item
			// in the sub-screen without setting _upgrade; closing the card deselects it.
			IUpgradePresenter upgrade = _services.ViewPresenter.GetUpgrade(upgradeSetItem.Upgrade.Id);
			_services.PopupFactory.ShowTrainingCard(upgrade, upgradeSet, _regiment, upgradeSetItem, HandleOnUpgrade, HandleOnUpgradeClose);
			_unitScreen.SelectUpgrade(upgradeSetItem.Upgrade);
		}

		void HandleOnUpgradeClose()
		{
			DeselectUpgrade ();
		}

		void HandleOnUpgrade(IRegimentUpgradeSetPresenter upgradeSet, IRegimentUpgradeSetItemPresenter upgradeSetItem)
		{
			// StartUpgrade runs only as the purchase callback.
			_services.Purchases.PurchaseRegimentUpgrade(_regiment, upgradeSet, upgradeSetItem, StartUpgrade);
		}

		void StartUpgrade(IRegimentUpgradeSetPresenter upgradeSet, IRegimentUpgradeSetItemPresenter upgradeSetItem)
		{
			_services.ActionPresenter.StartUpgrade(_regiment, upgradeSet, upgradeSetItem);
		}

		public void OnSellClick()
		{
			new SellCardPopup(
					_services.UiFactory,
					NamingConventions.Localization.PopupSellUpgradeTitle(),
					NamingConventions.Localization.PopupSellUpgradeDescription(),
					"Barracks_Button_Sell_Confirm",
					_upgrade,
					ConfirmSellUpgrade,
					CancelSellUpgrade
			);
		}

		public void CancelSellUpgrade()
		{

		}

		public void ConfirmSellUpgrade()
		{
			if (_upgrade == null)
				return;

			_services.ActionPresenter.SellUpgrade (_upgrade);
			DeselectUpgrade ();
		}

		/// <summary>
		/// With resort, Show is rerun for the current regiment with false as its last argument,
		/// while selection passes true; otherwise only the set states refresh.
		/// </summary>
		void ReloadCardSets(bool resort = false)
		{
			if(resort)
				_view.UpgradeCardSets.Show(_services.UiFactory, _services.ViewPresenter, _regiment, false);
			else
				_view.UpgradeCardSets.ReloadSetStates();
		}

        void ReloadSetOfItem(IRegimentUpgradeSetItemPresenter upgrade, SetCellReloadReason reason = SetCellReloadReason.Other)
        {
            _view.UpgradeCardSets.ReloadSetOfItem(upgrade, reason);
        }
		#endregion

		#region ViewPresenter Events

		/// <summary>
		/// Upgrade started.
		/// </summary>
		/// <param name="regiment">Regiment. This was the regiment, whose upgrade started</param>
		/// <param name="upgrade">Upgrade. This upgrade started.</param>
		public void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
			var regiments = _services.ViewPresenter.GetUnlockedPlayerRegiments();
			LoadUnits(regiments);

            // Reload the SetCell in TrainingCardGridWidget (to display correct CurrentlyCardCount)
            ReloadSetOfItem( upgrade, SetCellReloadReason.UpgradeStarted );
        }

		/// <summary>
		/// Upgrade finished.
		/// </summary>
		/// <param name="regiment">Regiment. This was the regiment, whose upgrade finished</param>
		/// <param name="upgrade">Upgrade. This upgrade finished.</param>
		public void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
			ReloadCardSets();

			// Animate changed stats when finished
			if (_regiment != null		// from DrillSgt (for Home this is not relevant)
				&& _regiment.Id == regiment.Id	// equal regiments
				)
			{
				// Example: if attack was 10 in the snapshot and is 12 now, only attack flashes.
				_unitScreen.FlashChangedStats(_regimentStatsBeforeUpgradeApplied, regiment.Stats);

				// Apply new stats now that they were animated
				_regimentStatsBeforeUpgradeApplied = _regiment.Stats;
			}
		}

		/// <summary>
		/// Upgrade applied.
		/// </summary>
		/// <param name="regiment">Regiment. This was the regiment, to which the upgrade was applied to.</param>
		public void UpgradeApplied(IRegimentPresenter regiment)
		{
			DeselectUpgrade ();
		}

		/// <summary>
		/// Called with a tick of the remaining time passing.
		/// </summary>
		public void RemainingTimeChanged()
		{
		}



		#endregion

		public void Dispose()
		{
		}
		
	}
}
