/*
 * Drives the regiment grid screen for one grid type, barracks or drill sergeant. The constructor
 * builds the view from a prefab and creates one portrait widget for each regiment the presenter
 * reports at that moment. Later entries only reload those widgets with fresh data. The screen also
 * observes the regiment collection's recovery events to keep the recover-all button's cost and
 * visibility current. That button leads through a confirmation popup and an affordability check
 * before asking the action presenter to recover everything.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.RegimentGrid
{
	public class RegimentGridScreen : TransitioningScreen, IUIStateHandler<AnimationInformation>, IUIStateBaseHandler, IUIStateHandler, IWaitingTimeObserver, IRegimentRecoveringObserver
    {
        private RegimentGridScreenView _view;

        private IViewPresenter _presenter;
        private IActionPresenter _actionPresenter;
        private IUIExecutor _executor;
        private IUnityResourceInstantiator _uiFactory;
        private IPopupFactory _popupFactory;

        private List<RegimentGridPortraitWidget> _portraitWidgets = new List<RegimentGridPortraitWidget>();

        private IRegimentCollection _regimentCollection;

        /// <summary>
        /// Set by OnExit. While it is true, entry calls do nothing, and only a later OnExit(false)
        /// clears it.
        /// </summary>
        private bool _isReentry;

        private RegimentGridType _gridType;
        
        public RegimentGridScreen(IViewPresenter presenter, IActionPresenter actionPresenter, IUIExecutor executor, IPopupFactory popupFactory, IUnityResourceInstantiator uiFactory, RegimentGridType gridType)
		{
            _presenter = presenter;
            _actionPresenter = actionPresenter;
			_executor = executor;
            _uiFactory = uiFactory;
            _popupFactory = popupFactory;

            _gridType = gridType;

            // Building the view here means the portrait widgets already exist before the first
            // entry, which only reloads them.
            CreateViewIfNull();
        }

        public void OnEntry()
        {
            OnEntryWithAnimationParams(true, 0);
        }

        public void OnEntryWithArguments(AnimationInformation arg)
        {
            OnEntryWithAnimationParams(arg.ShowBuildInAnimation, arg.Delay);
        }

        private void OnEntryWithAnimationParams(bool animate, float animationDelay)
        {
            // When the screen was exited as a reentry, its view was never hidden or detached, so
            // entry is skipped.
            if (_isReentry)
                return;

            ShowView();

			SetTitleLabel(_gridType);
            
            // Reload reuses the widgets created in the constructor rather than instantiating new
            // ones.
            ReLoadRegiments(_gridType);

            ShowTransitionInAnimation(0.0f);
			_view.Show();

            // UpdateButtons may unhook the listeners when the cost is zero, but the hook step that
            // follows re-registers them.
            UpdateButtons();

            if (!_isReentry)
            {
                // Unhooking first means repeated entries do not depend on ListenRecovery ignoring
                // a registration that already exists.
                UnhookRecoveryListeners();
                HookRecoveryListeners();
            }
        }

        public void OnExit(bool isReentry)
        {
            // A reentry exit keeps the view visible and the recovery listeners attached.
            if (!isReentry)
            {
                UnhookRecoveryListeners();
                ShowTransitionOutAnimation();
                _view.Hide();
            }

            _isReentry = isReentry;
        }

        public bool CloseRequest()
        {
			return true;
        }

        private void SetTitleLabel(RegimentGridType regimentGridType)
        {
			// Only Barracks gets the army camp title; every other grid type falls through to the
			// drill sergeant title.
			_view._TitleLabel.text = regimentGridType == RegimentGridType.Barracks ?
				LocalizationManager.GetLocalizedString("RegimentGrid_Title_ArmyCamp") :
				LocalizationManager.GetLocalizedString("RegimentGrid_Title_DrillSergeant");
        }

        private void ReLoadRegiments(RegimentGridType regimentGridType)
        {
            var regiments = _presenter.GetAllRegiments();

            // The loop is bounded by both counts. With 12 regiments and 10 widgets only the first
            // 10 reload, and with 8 regiments widgets 9 and 10 keep their earlier contents.
            for(int i=0; i < regiments.Count && i < _portraitWidgets.Count; i++)
            {
                _portraitWidgets[i].Reload(regiments[i], GetRegimentDisplayOptions(regimentGridType));

            }

            // Reposition lays the grid's children out again after their contents change.
            _view._Grid.Reposition();
        }
        
        private void LoadRegiments(RegimentGridType regimentGridType)
        {
            var regiments = _presenter.GetAllRegiments();
            for (int i = 0; i < regiments.Count; i++)
            {
                var regimentPortraitWidget = _uiFactory.CreateInstanceFromPath<RegimentGridPortraitWidget>(LoadingConstants.REGIMENT_GRID_PORTRAIT_WIDGET);
                regimentPortraitWidget.transform.SetParent(_view._Grid.transform);
                // Position is zeroed and the later Reposition call places each portrait in the
                // grid.
                regimentPortraitWidget.transform.position = Vector3.zero;

                regimentPortraitWidget.Init(_uiFactory, HandleOnPortraitSelected);
				regimentPortraitWidget.Show(regiments[i], GetRegimentDisplayOptions(regimentGridType));
                _portraitWidgets.Add(regimentPortraitWidget);

            }

			_view._Grid.Reposition();

            // The collection is fetched only here, so it stays null until the first LoadRegiments.
            // UpdateButtons hides the recover-all button while it is null.
            _regimentCollection = _presenter.GetRegimentCollection();
            _view.UpdateRecoverAllButton(_regimentCollection);
        }

        private void HandleOnRecoverAllConfirmed()
        {
            // The instant-finish cost is wrapped in a one-element sequence because CanAfford takes
            // a sequence of costs.
            if (_presenter.CanAfford(HeroLinq.Enumerable.Repeat<ICostPresenter>(_regimentCollection.Recovery.InstantFinishCost, 1), false))
            {
                _actionPresenter.RecoverAll();
                // The button is hidden right away on success rather than waiting for a recovery
                // event.
                _view.RecoverAll.gameObject.SetActive(false);
            }
            else
            {
              		// When the player cannot afford it, the not-enough-diamonds popup receives the
              		// same cost along with the "recover_all" tag.
              		_popupFactory.ShowNotEnoughDiamondsPopup(_regimentCollection.Recovery.InstantFinishCost, "recover_all");
            }
        }

        /// <summary>
        /// Passed to the confirmation popup as its cancel callback; cancelling leaves the screen
        /// unchanged.
        /// </summary>
        private void HandleOnRecoverAllCancelled()
        {
        }

        #region RECOVERY_OBSERVER
        /// <summary>
        /// Re-applies the collection's current instant-finish cost and label to the recover-all
        /// button.
        /// </summary>
        private void Refresh()
        {
            _view.UpdateRecoverAllButton(_regimentCollection);
        }

        public void StartRecovery()
        {
            Refresh();
        }

        public void PartialRecovery()
        {
            Refresh();
        }

        /// <summary>
        /// Remaining time can change the cost, so both visibility and the displayed cost are
        /// refreshed.
        /// </summary>
        public void RemainingTimeChanged()
        {
            UpdateButtons();
            Refresh();
        }

        void UpdateButtons()
        {
            // No collection, or a cost of zero (for example once nothing is recovering), hides the
            // button and stops listening for recovery events.
            if (_regimentCollection == null || _regimentCollection.Recovery.InstantFinishCost.CostsZero)
            {
                _view.RecoverAll.Hide();
                UnhookRecoveryListeners();
                return;
            }
            
            //REGIMENT IS RECOVERING
            _view.RecoverAll.Show();
            
            if (_regimentCollection != null)
            {
                _view.RecoverAll.Enable();
            }
            else
            {
                _view.RecoverAll.Disable();
            }
        } 

        public void FullRecovery()
        {
            UpdateButtons();
        }
        #endregion

        private void UnhookRecoveryListeners()
        {
            if (_regimentCollection != null)
            {
                _regimentCollection.UnlistenRecovery(this);
            }
        }

        private void HookRecoveryListeners()
        {
            if (_regimentCollection != null)
            {
                _regimentCollection.ListenRecovery(this);
            }
        }

        /// <summary>
        /// Only Barracks maps to the barracks options; any other type gets the drill sergeant
        /// options.
        /// </summary>
        private RegimentDisplayOptions GetRegimentDisplayOptions(RegimentGridType regimentGridType)
        {
            if(regimentGridType == RegimentGridType.Barracks)
            {
                return _barrackDisplayOption;
            }
            else
            {
                return _drillSargeantDisplayOption;
            }
        }

        
		/// <summary>
		/// Barracks portraits show item and promotion improvements together as combined flags, with
		/// no progress bar.
		/// </summary>
		RegimentDisplayOptions _barrackDisplayOption = new RegimentDisplayOptions
		{
			// Padlock logic
			DisableCollider = false,
			HideRecovering = false,

			ShowShardProgress = true,

			ImprovementType =
			RegimentImprovementType.Item |
			RegimentImprovementType.Promotion,
			KeepImprovementHidden = false,

			// Progress bar logic
			ProgressBar = false
		};

		/// <summary>
		/// Drill sergeant portraits show upgrade improvements and a progress bar; apart from that
		/// they match the barracks options.
		/// </summary>
		RegimentDisplayOptions _drillSargeantDisplayOption = new RegimentDisplayOptions
		{
			// Padlock logic
			DisableCollider = false,
			HideRecovering = false,

			ShowShardProgress = true,

			ImprovementType = RegimentImprovementType.Upgrade,
			KeepImprovementHidden = false,

			// Progress bar logic
			ProgressBar = true
		};

        #region VIEW_SHOW
        private void CreateViewIfNull()
        {
            if (_view != null)
                return;

            // The prefab is loaded from resources and cloned under the UI root, so each screen
            // owns its own view instance.
            GameObject prefab = ResourcesManager.Instance.Load(LoadingConstants.REGIMENT_GRID_PANEL) as GameObject;

            _view = UiUtils.DuplicateIntoUIRoot(prefab).GetComponent<RegimentGridScreenView>();
            _view.Init(_uiFactory, _gridType);
            LoadRegiments(_gridType);
            // The view is deactivated only after its portraits are loaded under it, so it starts
            // hidden but fully built.
            _view.gameObject.SetActive(false);
            _view.IsActive = false;
            // Using += composes this handler with any handler already assigned to the view's
            // action.
            _view.OnRecoverAll += OnRecoverAll;

            _view.RecoverAll.Init(_presenter.NetworkStatus, default(ButtonWithCostWidgetDisplayOptions));
        }

        private void OnRecoverAll()
        {
            _popupFactory.ShowRecoverAllUnitsInstaFinishPopup(HandleOnRecoverAllConfirmed, HandleOnRecoverAllCancelled);
        }

        private void ShowView()
        {
            // Showing here only guarantees that the view exists; the actual show is the _view.Show
            // call in the entry path.
            CreateViewIfNull();
        }

        private void HideView()
        {
            _view.Hide();
        }
        #endregion

        #region VIEW_ACTIONS
        /// <summary>
        /// Unlocked regiments go to the executor with a no-op item callback, and locked ones open
        /// the unavailable-regiment popup.
        /// </summary>
        private void HandleOnPortraitSelected(IRegimentPresenter regiment)
        {
            if(regiment.IsUnlocked())
            {
                _executor.ActivePortraitSelected(regiment, (IItemPresenter item) => { });
            }
            else
            {
                _popupFactory.ShowUnavailableRegimentPopup(regiment, () => { });
            }

        }
        #endregion

        protected override void OnTransitionInAnimFinished()
        {
            base.OnTransitionInAnimFinished();
        }

        protected override void OnTransitionOutFinished()
        {
            base.OnTransitionOutFinished();
            // The view is hidden once the outgoing transition completes.
            HideView();
        }

        /// <summary>
        /// Only the portrait widgets are disposed and forgotten; the view and any recovery
        /// listeners are left as they are.
        /// </summary>
        public void Dispose()
        {
            for(int i = 0; i < _portraitWidgets.Count; i++)
            {
                var portraitWidget = _portraitWidgets[i];
                portraitWidget.Dispose();
            }

            _portraitWidgets.Clear();
        }
    }
}
