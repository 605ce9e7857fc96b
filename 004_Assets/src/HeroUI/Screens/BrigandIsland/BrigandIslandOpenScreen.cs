/*
 * Runs the open view of the brigand island: a level list, a preview area showing one of four
 * panels chosen by PreviewMode, and the mount flow. OnEntry calls UpdateState(true) to pick the
 * open or closed layout, initialise the level list and select the last unlocked level; a
 * state-change timeout calls UpdateState(false) later. Picking a level sets the panel mode and,
 * for non-gold levels, SelectedLevel. Mount charges the level's entry fee, then mounts the
 * assault, switches to the assault state and sends purchase tracking. The screen also acts as the
 * popup for the info panel, which Close leaves by restoring the mode that came before.
 */
using Hero.Network;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.BrigandIsland
{
    public class BrigandIslandOpenScreen : BrigandIslandSubScreen, IPopup
    {
        /// <summary>
        /// Each mode maps to exactly one panel that ToggleInfo makes active; locked and gold also
        /// hide the mount and info buttons.
        /// </summary>
        private enum PreviewMode
        {
            preview,
            gold,
            info,
            locked
        }

        /// <summary>
        /// Sprite names for the info button: the active one in info mode, the normal one in every
        /// other mode.
        /// </summary>
        private const string ACTIVE_INFO = "button_info_active";
        private const string NORMAL_INFO = "button_info";

        /// <summary>
        /// Only one step of history is kept: ToggleInfo copies the current mode here on every call,
        /// so going from preview to info and back leaves info as the previous mode.
        /// </summary>
        private PreviewMode _previousMode;
        private PreviewMode _currentMode;

        public BrigandIslandOpenScreen(ScreenServices services, BrigandIslandScreen mainScreen) : base(services, mainScreen)
        {
        }

        private BrigandIslandOpenScreenView view
        {
            get
            {
                return _view as BrigandIslandOpenScreenView;
            }
        }


        /// <summary>
        /// Set only for non-gold levels picked while the island is open, and this includes locked
        /// levels; gold levels leave it unchanged.
        /// </summary>
        public IPVSELevelPresenter SelectedLevel
        {
            get;
            private set;
        }

        protected override string ResolveAssetPath()
        {
            return LoadingConstants.BRIGAND_ISLAND_OPEN_SUB_PANEL;
        }

        protected override void InjectViewDelegates()
        {
            view.MountButton.onClick.Add(new EventDelegate(() => {
                Mount();
            }));
            view.InfoButton.onClick.Add(new EventDelegate(() => {
                // The info button either enters info mode or returns to the mode that was active
                // before it.
                ToggleInfo(_currentMode != PreviewMode.info ? PreviewMode.info : _previousMode);
            }));
            view.BeBackButton.onClick.Add(new EventDelegate(() => {  _services.UIStateMachine.OpenWorldMap(); }));
        }

        public override void OnEntry()
        {
            base.OnEntry();
            UpdateState(true);
            view.SetStatusPresenter(_services.ViewPresenter.NetworkStatus);

            // Register to the scroll events, to be aware of the user slipping mission buttons, and remove tooltips shown 
            var scrollTableView = view.PreviewWidget.ScrollView;
            // Each OnEntry adds this handler and OnExit removes it, so the two calls must stay
            // paired to avoid duplicate handlers.
            scrollTableView.onDragStarted += CleanTooltips;
		}

        public override void OnExit(bool IsReentry)
        {
            base.OnExit(IsReentry);
            // Unregister from the scroll events
            var scrollTableView = view.PreviewWidget.ScrollView;
            scrollTableView.onDragStarted -= CleanTooltips;
        }

        private void CleanTooltips()
        {
            ScreenServices.Instance.TooltipPool.HideCurrentTooltip();           
        }

        /// <summary>
        /// Called with true on entry and with false on a timeout; only the entry call initialises
        /// the level list.
        /// </summary>
        private void UpdateState(bool init = true)
        {
            // Set only when the island is closed; it is passed to the level list and also stops
            // the automatic selection on a first entry while closed.
            bool scrollToLastUnlocked = false;
            if (_services.ViewPresenter.PVSEPresenter.IsBrigandIslandOpen) {
                view.SetOpen();
                ToggleInfo(PreviewMode.preview);
            }
            else {
                scrollToLastUnlocked = true;
                view.SetClose(_services.ViewPresenter.PVSEPresenter);
            }
            
            if (init) {
                // Level clicks in the list are routed to OnSelectLevel.
                view.LevelsWidget.Init(_services.UiFactory, _services.ViewPresenter.PVSEPresenter, scrollToLastUnlocked, (level) => OnSelectLevel(level));
            }

            // On first entry while open, or if the selected level is locked, select the last unlocked level
            if ((init && !scrollToLastUnlocked) || (SelectedLevel != null && SelectedLevel.IsLocked)) {
                // This path runs on a first entry while open, or whenever the stored level has
                // become locked, as may happen on a timeout refresh.
                IPVSELevelPresenter level = _services.ViewPresenter.PVSEPresenter.GetLastUnlockedLevel();
                if (level != null) {
                    OnSelectLevel(level);
                    view.LevelsWidget.SelectLevel(level, true);
                }
                else {
                    DebugLog.Error("Could not find last unlocked level!");
                }
            }
            else if (SelectedLevel != null) { // Re-Click on the select level
                view.LevelsWidget.SelectLevel(SelectedLevel, true);
            }
        }

        public override void OnStateChangeTimeout()
        {
            DebugLog.Info("BrigandOpenScreen.OnStateChangeTimeout");
            IPVSEPresenter pvsePresenter = _services.ViewPresenter.PVSEPresenter;

            if (pvsePresenter.AccessState == PVSEAccessState.Open) {
                DebugLog.Info("BrigandOpenScreen.OnStateChangeTimeout. UpdateState");
                // Refreshes panels and selection without initialising the level list again.
                UpdateState(false);

            }
        }

        /// <summary>
        /// For gold levels only the gold panel is shown and SelectedLevel is kept; other levels
        /// switch to the locked or preview panel, become SelectedLevel and refresh the view. While
        /// the island is closed, the list selection is cleared instead.
        /// </summary>
        public void OnSelectLevel(IPVSELevelPresenter level)
        {
            DebugLog.Info("Selected level is '{0}'", level.Id);
            if (_services.ViewPresenter.PVSEPresenter.IsBrigandIslandOpen) {
                if (level.IsGold) { // Always show the closed Gold popup
                    // The guard skips ToggleInfo when already in gold mode, which would otherwise
                    // copy gold into _previousMode and lose the mode to return to.
                    if (_currentMode != PreviewMode.gold) {
                        ToggleInfo(PreviewMode.gold);
                    }
                }
                else {
                    if (level.IsLocked) {
                        ToggleInfo(PreviewMode.locked);
                    }
                    else if (_currentMode != PreviewMode.preview) {
                        ToggleInfo(PreviewMode.preview);
                    }
                    SelectedLevel = level;
                    view.UpdateLevelView(level);
                    view.PreviewWidget.Init(_services.UiFactory, level);
                }
            }
            else {
                view.LevelsWidget.SelectLevel(null, false);
            }
        }

        private void Mount()
        {
            if(SelectedLevel != null) {
                // The entry fee is charged first, and MountLevel is passed as the callback for the
                // purchase.
                _services.Purchases.PurchaseWithCost(SelectedLevel.EntryFee, MountLevel, () => { }, null);
            }
        }

        private void MountLevel()
        {
            if(SelectedLevel != null) {
                // Inside the completion callback, SelectedLevel is read at callback time, so
                // tracking uses whichever level is selected when the mount completes.
                _services.ActionPresenter.MountAssault(SelectedLevel, () =>
                {
                    _services.UIStateMachine.OpenBrigandIslandState(State.BrigandIslandAssault);
                    // The hook is optional and is called only when something has subscribed to it.
                    if (_services.ViewPresenter.PVSEPresenter.OnMountAssault != null) {
                        _services.ViewPresenter.PVSEPresenter.OnMountAssault();
                    }
                    TrackPurchaseMount(SelectedLevel);
                });
            }
        }

        private void ToggleInfo(PreviewMode previewMode)
        {
            // Returning early leaves both stored modes unchanged.
            if (view == null) {
                return; // window is already closed
            }
            _previousMode = _currentMode;
            _currentMode = previewMode;
            if (previewMode == PreviewMode.info) {
                // The screen registers itself as the current popup only when entering info mode.
                _services.PopupFactory.SetCurrentPopup(this);
                view.InfoButton.normalSprite  = ACTIVE_INFO;
            }
            else {
                view.InfoButton.normalSprite = NORMAL_INFO;
            }
            view.InfoPanel.SetActive(previewMode == PreviewMode.info);
            view.GoldPanel.SetActive(previewMode == PreviewMode.gold);
            view.LockedPanel.SetActive(previewMode == PreviewMode.locked);
            view.PreviewPanel.SetActive(previewMode == PreviewMode.preview);
            if (previewMode == PreviewMode.locked) {
                view.MountButton.gameObject.SetActive(false);
                view.InfoButton.gameObject.SetActive(false);
            }
            else if (previewMode == PreviewMode.gold) {
                view.MountButton.gameObject.SetActive(false);
                view.InfoButton.gameObject.SetActive(false);
            }
            else {
                view.MountButton.gameObject.SetActive(true);
                view.InfoButton.gameObject.SetActive(true);
            }
        }

        private void TrackPurchaseMount(IPVSELevelPresenter level)
        {
            var tracking = _services.ViewPresenter.Tracking;
            // Each mount sends one purchase event: a fixed item name, the level id as card and the
            // entry fee as cost.
            Hero.Tracking.TrackPurchaseData trackingData = tracking.createPurchaseCall();
            ICostPresenter cost = level.EntryFee;
            trackingData.Item = "mount_brigand_island";
            trackingData.Card = level.Id;
            trackingData.SetCostParameters(cost);

            trackingData.send();
        }

        public void Close()
        {
            // Going from preview to info and then calling Close returns to preview, and info then
            // becomes the previous mode.
            ToggleInfo(_previousMode);
        }

        public bool IsShown {
            // The popup counts as shown only in info mode, which also governs the back button
            // through CanCloseWithBackButton.
            get { return _currentMode == PreviewMode.info; }
        }

        public bool CanCloseWithBackButton {
            get { return IsShown; }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
