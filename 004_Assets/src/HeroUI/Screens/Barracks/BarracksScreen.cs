/*
 * Builds the barracks panel lazily and shows a portrait grid of regiments, with stats, items,
 * abilities and a 3D model of the selected regiment. User actions such as selecting, inspecting
 * items or abilities, promoting or unlocking, recovering all and using consumables go to an
 * executor, action presenter or popup factory. Each entry overload ends in Init, which creates the
 * view if needed, reloads the regiment list and loads one regiment. The fields _currentRegiment,
 * _listeningRegiment and _regimentCollection record which objects hold this screen's
 * subscriptions, so each unhook must run before its field is reassigned. A non-reentry OnExit
 * removes every subscription and clears those fields.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using HeroUI.Screens.General;
using HeroUI.Screens.Widgets;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using System.Collections;
using System.Collections.Generic;
using Hero.Tracking;
using UnityEngine;
using HeroLinqEnumerable = HeroLinq.Enumerable;

namespace HeroUI.Screens.Barracks
{
    /// <summary>
    /// Serves as a UI state for several entry argument types and as an observer of waiting time,
    /// purchases, recovery, upgrades and promotions; each callback refreshes only the part of the
    /// view it concerns.
    /// </summary>
    public class BarracksScreen : TransitioningScreen, IUIStateHandler<IRegimentPresenter>, IUIStateHandler<AnimationInformation>,
        IUIStateHandler<UnitRecoveryEvent>, IUIStateHandler<ItemEquippedEvent>, IUIStateHandler<UnitUnlockedEvent>,
        IWaitingTimeObserver, IRegimentPurchaseObserver, IRegimentRecoveringObserver, IRegimentUpgradeObserver, IRegimentPromotionObserver
    {
        /// <summary>
        /// Id of the regiment loaded by the constructor, so the view and its widgets exist before
        /// any state entry.
        /// </summary>
        private const string FIRST_REGIMENT_ID = "GUA_1";
        private BarracksScreenView _view;
        private IUIExecutor _executor;
        private IViewPresenter _viewPresenter;
        private IActionPresenter _actionPresenter;
        private IUnityResourceInstantiator _uiFactory;
        private IPopupFactory _popupFactory;
        private ITooltipManager _tooltipManager;
        private RegimentStatsScreen _regimentStats;
        private RegimentItemsScreen _items;
        private RegimentAbilitiesScreen _abilities;
        private Regiment3dWidget _regiment3d;
        /// <summary>
        /// Regiment on display and the one whose promotion events this screen listens to; null
        /// after a non-reentry exit.
        /// </summary>
        private IRegimentPresenter _currentRegiment;
        /// <summary>
        /// First regiment of the last list loaded; it is the only regiment registered for purchase
        /// callbacks.
        /// </summary>
        private IRegimentPresenter _listeningRegiment;
        /// <summary>
        /// Holds the recovery subscription and supplies the Recover All cost and state.
        /// </summary>
        private IRegimentCollection _regimentCollection;
        private PromotionInformation _regimentPromotionInformation;
        /// <summary>
        /// Last inspected item; while set, a stat refresh shows the comparison against it instead
        /// of plain stats.
        /// </summary>
        private IItemPresenter _currentItem;
        /// <summary>
        /// Set by OnExit and read by EntryWithAnimationParams to skip the transition-in animation
        /// on reentry; every entry path resets it to false.
        /// </summary>
        private bool _wasReentry;

        /// <summary>
        /// Builds the view at once through Init without showing it, then disables the 3D camera so
        /// the hidden model does not render. Init runs before _executor and _actionPresenter are
        /// assigned, so the null checks in LoadRegiment and ChangeStateIfNecessary skip both during
        /// this first load.
        /// </summary>
        public BarracksScreen(IViewPresenter presenter, IActionPresenter actionPresenter, IUIExecutor executor, IUnityResourceInstantiator uiFactory, IPopupFactory popupFactory, ITooltipManager tooltipManager)
        {
            _viewPresenter = presenter;
            _uiFactory = uiFactory;
            _tooltipManager = tooltipManager;
            var firstRegiment = _viewPresenter.GetRegiment(FIRST_REGIMENT_ID);
            Init(firstRegiment, false);
            _regiment3d.Camera.enabled = false;
            _executor = executor;
            _actionPresenter = actionPresenter;
            _popupFactory = popupFactory;
        }

        /// <summary>
        /// The setters are empty because the tweens always come from the view, which the
        /// constructor has already created.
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

        #region API                

        /// <summary>
        /// Moves the promotion subscription from the old regiment to the new one: the unhook runs
        /// before _currentRegiment changes and the hook runs after. When the same regiment is
        /// passed again, only the grid selection is refreshed, so stats, items and the 3D model are
        /// not reloaded. Abilities are reloaded in either case.
        /// </summary>
        public void LoadRegiment(IRegimentPresenter regiment)
        {
            var isLocked = regiment.State == RegimentState.Locked;
            UnhookPromotionListeners();
            _abilities.LoadAbilities(regiment.Abilities);

            if (_currentRegiment == regiment)
            {
                _view.RegimentGrid.SelectWidgetOf(regiment);
            }
            else
            {
                _view.PromoteButtonWidget.LoadRegiment(regiment);
                _regimentStats.LoadRegiment(regiment);
                _items.LoadItems(regiment);
                _view.RegimentGrid.SelectWidgetOf(regiment);
                _currentRegiment = regiment;                
                _regiment3d.LoadRegiment(regiment, _view, ShowAnimationBasedOnCurrentState);

                // A locked regiment is reported to the action presenter as no selection.
                if (_actionPresenter != null)
                {
                    if (isLocked)
                        _actionPresenter.SetSelectedRegiment(null);
                    else
                        _actionPresenter.SetSelectedRegiment(regiment);
                }
            }
            HookPromotionListeners();
            UpdateButtons();
            // A recovering regiment also notifies the executor, whichever branch ran above.
            ChangeStateIfNecessary(regiment);
        }

        /// <summary>
        /// Rebuilds the portrait grid and renews the subscriptions. Every unhook runs while the old
        /// _listeningRegiment and _regimentCollection are still set; then both fields are replaced
        /// and the hooks run against the new values. Promotion is unhooked here and hooked again by
        /// the LoadRegiment that follows.
        /// </summary>
        public void LoadRegiments(List<IRegimentPresenter> regiments)
        {
            _view.RegimentGrid.Clear(regiments);
            _view.ShowRegimentsInGrid(_uiFactory, regiments);
            UnhookPurchaseListener();
            UnhookRecoveryListeners();
            UnhookUpgradeListeners();
            UnhookPromotionListeners();
            // An empty list yields null, and HookPurchaseListener then registers nothing.
            _listeningRegiment = HeroLinqEnumerable.FirstOrDefault(regiments);
            _regimentCollection = _viewPresenter.GetRegimentCollection();
            HookPurchaseListener();
            HookRecoveryListeners();
            HookUpgradeListeners();
            _view.UpdateRecoverAllButton(_regimentCollection);
            UpdateButtons();
        }

        /// <summary>
        /// Order matters. The view must exist before any widget is touched, the list must be loaded
        /// before LoadRegiment so the grid holds the widget to select, and _currentRegiment is read
        /// only after LoadRegiment has set it. With show false, as in the constructor and
        /// ReloadScreenContent, the panel stays hidden and the grid is not scrolled.
        /// </summary>
        public void Init(IRegimentPresenter regiment, bool show = true)
        {
            CreateViewIfNull();

            if (show)
            {
                ShowView();
                _regiment3d.Camera.enabled = true;
                _view.RegimentGrid.TeleportScrollViewTo(regiment, false);
            }

            LoadRegiments(_viewPresenter.GetUnlockedPlayerRegiments());
            _view.PromoteButtonWidget.Init(ScreenServices.Instance);
            LoadRegiment(regiment);
            // Replaces any item comparison with the regiment's own stats.
            _regimentStats.SetStats(_currentRegiment.Stats);
            _view.UserCanApplyConsumable(_viewPresenter.HasConsumable());
            _items.ClearSelection();
        }

        /// <summary>
        /// Fetches the presenter again by id rather than reusing _currentRegiment, so Init loads
        /// whatever the view presenter now returns. The screen is rebuilt without showing it or
        /// playing an animation.
        /// </summary>
        private void ReloadScreenContent()
        {
            var currentRegiment = _viewPresenter.GetRegiment(_currentRegiment.Id);
            _view.UserCanApplyConsumable(_viewPresenter.HasConsumable());
            Init(currentRegiment, show: false);
        }
        #endregion

        #region TransitioningScreen
        /// <summary>
        /// The model is repositioned only after the build-up tween ends.
        /// </summary>
        protected override void OnTransitionInAnimFinished()
        {
            _regiment3d.RepositionModel();
            base.OnTransitionInAnimFinished();
        }

        /// <summary>
        /// The panel and the model are hidden only once the build-down tween completes.
        /// </summary>
        protected override void OnTransitionOutFinished()
        {            
            HideView();
            base.OnTransitionOutFinished();
        }
        #endregion

        #region IUIStateHandler<IRegimentPresenter>
        /// <summary>
        /// A plain entry asks for no build-in animation and zero delay. EntryWithAnimationParams
        /// then chooses which regiment to show.
        /// </summary>
        public void OnEntry()
        {
            OnEntryWithArguments(new AnimationInformation(0f, false));
            _abilities.HighlightAbility(null);
        }

        /// <summary>
        /// A recovery entry plays the cheer on the regiment already loaded and reloads nothing.
        /// </summary>
        public void OnEntryWithArguments(UnitRecoveryEvent recoveryTransition)
        {
            ShowCheerAnimation();
        }

        /// <summary>
        /// Enters for the regiment that received the item and reloads its items with the new one
        /// equipped. It then reloads the 3D model and, in the load callback, applies the equip or
        /// sick animation and the stat upgrade animation. The animation state is queued to run
        /// again one frame later.
        /// </summary>
        public void OnEntryWithArguments(ItemEquippedEvent itemEquipTransition)
        {
            var regiment = itemEquipTransition.regiment;
            var item = itemEquipTransition.equippedItem;
            var prevComparedStats = itemEquipTransition.prevComparedStats;
            // The full entry (Init, transition in, clearing _currentItem) runs before the item is
            // applied.
            OnEntryWithArguments(regiment);
            _items.LoadItems(regiment);
            _items.EquipItem(item);            
            _regiment3d.LoadRegiment(regiment, _view, () =>
            {                
                AnimateProperState(regiment, item);
                _regimentStats.ShowStatUpgradeAnimation(prevComparedStats);
                _view.StartCoroutineIfActiveOtherwiseNull(WaitAframeAndExecute(() =>
                {
                    AnimateProperState(regiment, item);
                }));
            });
        }

        /// <summary>
        /// Shows the unlocked regiment through the normal regiment entry, then plays the cheer.
        /// </summary>
        public void OnEntryWithArguments(UnitUnlockedEvent unitUnlockedTransition)
        {
            OnEntryWithArguments(unitUnlockedTransition.unlockedRegiment);
            ShowCheerAnimation();
        }

        /// <summary>
        /// Once EntryWithAnimationParams has loaded a regiment, the grid scrolls to it.
        /// </summary>
        public void OnEntryWithArguments(AnimationInformation animationInfo)
        {
            EntryWithAnimationParams(animationInfo.ShowBuildInAnimation, animationInfo.Delay);
            _abilities.HighlightAbility(null);
            if (_currentRegiment != null)
            {
                _view.TeleportToRegiment(_currentRegiment);
            }
        }

        /// <summary>
        /// This entry always plays the transition in, unlike EntryWithAnimationParams, which skips
        /// it on reentry. It also clears the reentry flag and the inspected item.
        /// </summary>
        public void OnEntryWithArguments(IRegimentPresenter regiment)
        {
            Init(regiment, true);
            _abilities.HighlightAbility(null);
            _wasReentry = false;
            _currentItem = null;
            ShowTransitionInAnimation();
        }

        /// <summary>
        /// On reentry nothing is torn down, so subscriptions and the current regiment persist and
        /// the next entry skips the transition in. Otherwise every subscription is removed while
        /// the fields still point at their targets, and then the fields are cleared, so the next
        /// entry picks a regiment afresh.
        /// </summary>
        public void OnExit(bool IsReentry)
        {
            _wasReentry = IsReentry;
            if (!IsReentry && _view != null)
            {
                UnhookPurchaseListener();
                UnhookRecoveryListeners();
                UnhookPromotionListeners();
                UnhookUpgradeListeners();
                _listeningRegiment = null;
                _currentRegiment = null;
                _regimentCollection = null;
                ShowTransitionOutAnimation();
            }
        }

        /// <summary>
        /// Closing is never blocked.
        /// </summary>
        public bool CloseRequest()
        {
            return true;
        }

        #endregion
        #region BarracksScreen internals

        /// <summary>
        /// A recovering regiment shows the sick pose instead of the equip reaction.
        /// </summary>
        private void AnimateProperState(IRegimentPresenter regiment, IItemPresenter item)
        {
            if (!regiment.IsRecovering)
                ShowItemEquipAnimation(item);
            else
                ShowSickAnimation();
        }

        /// <summary>
        /// Yields once, one frame in a Unity coroutine, before running the action.
        /// </summary>
        private IEnumerator WaitAframeAndExecute(System.Action action)
        {
            yield return null;
            action();
        }

        /// <summary>
        /// Scans every regiment and returns the last one that is either unlockable and affordable,
        /// or not locked and able to be promoted and afforded. If none match, the default is
        /// returned. Example: for [A promotable, B unlockable, C neither] the result is B, because
        /// later matches overwrite earlier ones.
        /// </summary>
        private IRegimentPresenter GetRegimentWithUnlockOrPromote(IEnumerable<HeroUI.Presenter.Objects.IRegimentPresenter> regiments, HeroUI.Presenter.Objects.IRegimentPresenter defaultReg)
        {
            IRegimentPresenter newRegPresenter = defaultReg;
            foreach (IRegimentPresenter regPresenter in regiments)
            {
                if (regPresenter.IsUnlockableAndAffordable())
                {
                    newRegPresenter = regPresenter;
                }
                if (regPresenter.State != RegimentState.Locked && regPresenter.IsPromotionAvailableAndAffordable())
                {
                    newRegPresenter = regPresenter;
                }
            }
            return newRegPresenter;
        }

        /// <summary>
        /// Picks the regiment to show. The current one comes first, which keeps it across reentry.
        /// Next is the view presenter's selection, which may be replaced by a regiment awaiting
        /// unlock or promotion. Last is the first listed regiment, which is also sent to the action
        /// presenter as the selection. That fallback indexes the list directly, so it needs at
        /// least one regiment.
        /// </summary>
        private void EntryWithAnimationParams(bool animate, float animationDelay)
        {
            var regiments = _viewPresenter.GetUnlockedPlayerRegiments();

            IRegimentPresenter regPresenter = null;
            if (_currentRegiment != null)
            {
                regPresenter = _currentRegiment;
            }
            else if (_viewPresenter.SelectedRegiment != null && _viewPresenter.SelectedRegiment.RegimentPresenter != null)
            {
                regPresenter = _viewPresenter.SelectedRegiment.RegimentPresenter;
                regPresenter = GetRegimentWithUnlockOrPromote(regiments, regPresenter);
            }
            else
            {
                regPresenter = regiments[0];
                _actionPresenter.SetSelectedRegiment(regPresenter);
            }           

            Init(regPresenter, true);
            // The transition in plays only on a fresh entry that asked for animation; the reentry
            // flag is used up here in either case.
            if (!_wasReentry)
            {
                if (animate)
                {
                    ShowTransitionInAnimation(animationDelay);
                }
            }
            _wasReentry = false;
            _currentItem = null;
        }

        /// <summary>
        /// Lets the executor switch to its recovering-portrait handling whenever LoadRegiment loads
        /// a recovering regiment, not only when one is clicked.
        /// </summary>
        private void ChangeStateIfNecessary(IRegimentPresenter regiment)
        {
            if (regiment.State == RegimentState.Recovering && _executor != null)
            {
                _executor.RecoveringPortraitSelected(regiment);
            }
        }

        /// <summary>
        /// Callback for when the 3D model finishes loading. The state animation is applied at once
        /// and again one frame later. Does nothing after OnExit has cleared _currentRegiment.
        /// </summary>
        private void ShowAnimationBasedOnCurrentState()
        {
            if (_currentRegiment == null)
                return;
            SetAnimation();
            _view.StartCoroutineIfActiveOtherwiseNull(WaitAframeAndExecute(() => { SetAnimation(); }));

        }

        private void SetAnimation()
        {
            if (_currentRegiment.State == RegimentState.Recovering)
            {
                ShowSickAnimation();
            }
            else
            {
                ShowIdleAnimation();
            }
        }

        /// <summary>
        /// Clears the sick flag before entering idle, then asks the widget for a random idle
        /// variation.
        /// </summary>
        private void ShowIdleAnimation()
        {
            _regiment3d.AnimateSetBool("Barracks_Sick", false);
            _regiment3d.AnimateSetBool("Idle", true);
            _regiment3d.RandomVariation(3);
        }

        /// <summary>
        /// Resets the variation, then enters the Sick state and sets the Barracks_Sick flag.
        /// </summary>
        private void ShowSickAnimation()
        {
            _regiment3d.ResetVariation();
            _regiment3d.AnimateSetState("Sick");
            _regiment3d.AnimateSetBool("Barracks_Sick", true);
        }

        /// <summary>
        /// Also clears the sick flag after one second and refreshes the Recover All button. The
        /// cheer follows recovery, unlock and finished promotion.
        /// </summary>
        private void ShowCheerAnimation()
        {
            _regiment3d.ResetVariation();
            _regiment3d.AnimateTrigger("Barracks_Cheer");
            _regiment3d.AnimateSetBoolDelayed("Barracks_Sick", false, 1.0f);
            UpdateButtons();
        }

        /// <summary>
        /// Only weapon, armor and banner slots have an equip trigger; for any other slot this just
        /// resets the variation and clears the sick flag.
        /// </summary>
        private void ShowItemEquipAnimation(IItemPresenter item)
        {
            _regiment3d.ResetVariation();
            _regiment3d.AnimateSetBool("Barracks_Sick", false);
            if (item.Slots.Slot == Slot.Weapon && _regiment3d != null)
            {
                _regiment3d.AnimateTrigger("Barracks_WeapEquip");
            }
            else if (item.Slots.Slot == Slot.Armor && _regiment3d != null)
            {
                _regiment3d.AnimateTrigger("Barracks_ArmourEquip");
            }
            else if (item.Slots.Slot == Slot.Banner && _regiment3d != null)
            {
                _regiment3d.AnimateTrigger("Barracks_BannerEquip");
            }
        }

        /// <summary>
        /// Each hook and unhook pair is guarded on the same field, so a field must not change
        /// between its hook and its unhook; callers unhook before reassigning it.
        /// </summary>
        private void HookPurchaseListener()
        {
            if (_listeningRegiment != null)
            {
                _listeningRegiment.RegisterAsPurchaseObserver(this);
            }
        }

        private void HookPromotionListeners()
        {
            if (_currentRegiment != null)
            {
                _currentRegiment.ListenPromotion(this);
            }
        }

        void HookRecoveryListeners()
        {
            if (_regimentCollection != null)
            {
                _regimentCollection.ListenRecovery(this);
            }
        }

        /// <summary>
        /// Upgrade listening goes through the view presenter without a guard, so LoadRegiments
        /// unhooks before every hook.
        /// </summary>
        private void HookUpgradeListeners()
        {
            _viewPresenter.ListenUpgradeState(this);
        }

        private void UnhookPurchaseListener()
        {
            if (_listeningRegiment != null)
            {
                _listeningRegiment.UnregisterAsPurchaseObserver(this);
            }
        }

        void UnhookRecoveryListeners()
        {
            if (_regimentCollection != null)
            {
                _regimentCollection.UnlistenRecovery(this);
            }
        }

        private void UnhookUpgradeListeners()
        {
            _viewPresenter.UnlistenUpgradeState(this);
        }

        private void UnhookPromotionListeners()
        {
            if (_currentRegiment != null)
            {
                _currentRegiment.UnlistenPromotion(this);
            }
        }

        /// <summary>
        /// Runs once. It instantiates the barracks panel, inactive, under the UI root and builds
        /// the stats, abilities and items sub-screens over its child views. It then wires the click
        /// callbacks and spawns the separate 3D model object. The stats view comes from the UI
        /// factory only when the prefab has none.
        /// </summary>
        private void CreateViewIfNull()
        {
            if (_view != null)
                return;
            // Passing false to SetParent keeps the prefab's local layout relative to the root
            // panel.
            var obj = Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.BARRACKS_PANEL)) as GameObject;
            obj.transform.SetParent(UiUtils.RootPanel.transform, false);
            obj.SetActive(false);
            _view = obj.GetComponent<BarracksScreenView>();
            _view.OnInfoClickedAction = OnInfoClicked;
            if (_view.RegimentStatsView == null)
            {
                _view.RegimentStatsView = _uiFactory.GetInstance<RegimentStatsScreenView>(_view.RegimentStatsPosition, Vector3.zero);
                _view.RegimentStatsView.Initialize(_uiFactory);
            }
            _regimentStats = new RegimentStatsScreen(_view.RegimentStatsView.StatsHeader, _uiFactory, _view.RegimentStatsView.StatsList);
            _abilities = new RegimentAbilitiesScreen(_viewPresenter, _view.AbilitiesView, _uiFactory, null);
            _items = new RegimentItemsScreen(_viewPresenter, _view.ItemsView, _uiFactory);
            _items.OnItemClicked = OnItemClicked;
            _abilities.OnAbilityClicked = OnAbilityClicked;
            SetupRegimentGrid();

            var regiment3dPrefab = ResourcesManager.Instance.Load<GameObject>(LoadingConstants.NEW_REGIMENT_SHOWOFF_CORNER);
            var regimentObj = Object.Instantiate(regiment3dPrefab) as GameObject;
            regimentObj.SetActive(true);
            _regiment3d = regimentObj.GetComponent<Regiment3dWidget>();
            _regiment3d.Load(GameFlowManager._GameLoader as WorldMapLoader);
            _regiment3d.gameObject.SetActive(true);
            _view.Regiment3dWidget = _regiment3d;
            // These are event subscriptions; since the view is built once, they are added once.
            _view.OnRecoverAll += OnRecoverAll;
            _view.OnPromoteRegiment += OnPromoteRegimentClicked;
            _view.OnOpenConsumablePopup = OnOpenConsumablePopupClicked;
            _view.OnConsumableLockedPressed = OnConsumableLockedClicked;

            // Only one of the two consumable buttons is active, depending on whether the feature
            // is unlocked when the view is built.
            var consumablesUnlocked = _viewPresenter.IsFeatureUnlocked(FeatureType.Consumables);
            _view.ConsumablesButton.SetActive(consumablesUnlocked);
            _view.ConsumablesUnavailableButton.SetActive(!consumablesUnlocked);
            _view.RecoverAll.Init(_viewPresenter.NetworkStatus);
        }

        /// <summary>
        /// A locked regiment cannot open items, so the click only clears selections. Otherwise the
        /// executor opens the item list for the slot and reports the choice through OnItemSelected.
        /// When nothing is equipped in that slot, the stats are reset to the regiment's own.
        /// </summary>
        private void OnItemClicked(ISlotPresenter slot, IItemPresenter item)
        {
            if (_currentRegiment.State == RegimentState.Locked)
            {
                _abilities.HighlightAbility(null);
                _items.ClearSelection();
                return;
            }
            _currentItem = item;
            _executor.OpenUnitItems(_currentRegiment, slot, OnItemSelected);
            _abilities.HighlightAbility(null);
            if (!HeroLinqEnumerable.Any(_currentRegiment.Items, i => i.Slots.Slot == slot.Slot))
            {
                IStatsPresenter stats = _currentRegiment.Stats;
                _regimentStats.SetStats(stats);
            }
        }

        /// <summary>
        /// Ability and item selection exclude each other: opening an ability clears the item
        /// selection.
        /// </summary>
        private void OnAbilityClicked(IAbilityPresenter ability, Vector3 position)
        {
            _executor.OpenUnitAbility(_currentRegiment, ability);
            _abilities.HighlightAbility(ability);
            _items.ClearSelection();
        }

        public void OnInfoClicked()
        {
            _view.HideUnitStats();
            _executor.OpenUnitStatsInfo(_currentRegiment);
        }

        private void ShowView()
        {
            _view.Show();
            _regiment3d.Show();
            UpdateButtons();
        }

        private void HideView()
        {
            _view.Hide();
            _regiment3d.Hide();
        }

        private void SetupRegimentGrid()
        {
            _view.RegimentGrid.RegisterClickObserver(HandleOnClicked);
        }

        /// <summary>
        /// Clicking the portrait already shown calls SamePortraitSelected instead of reloading. The
        /// match is by Id, so a refetched presenter for the same regiment also counts.
        /// </summary>
        public void HandleOnClicked(RegimentPortraitWidget widget)
        {
            if (widget != null)
            {
                if (_currentRegiment != null && _currentRegiment.Id == widget.Regiment.Id)
                {
                    _executor.SamePortraitSelected();
                    return;
                }
                SelectRegimentWidget(widget);
            }
        }

        /// <summary>
        /// The state flags are read before LoadRegiment runs; the executor is then told which kind
        /// of portrait was picked. Only Active, Locked and Recovering are handled.
        /// </summary>
        private void SelectRegimentWidget(RegimentPortraitWidget widget)
        {
            var regiment = widget.Regiment;
            bool isLocked = regiment.State == RegimentState.Locked;
            bool isRecovering = regiment.State == RegimentState.Recovering;
            bool isActive = regiment.State == RegimentState.Active;

            LoadRegiment(widget.Regiment);
            _view.AbilitiesView.SetHighlight(0, false);
            if (isActive)
            {
                if (_executor != null)
                {
                    _executor.ActivePortraitSelected(regiment, OnItemSelected);
                }
            }
            else if (isLocked)
            {
                if (_executor != null)
                {
                    _executor.LockedPortraitSelected(regiment);
                }
            }
            else if (isRecovering)
            {
                if (_executor != null)
                {
                    _executor.RecoveringPortraitSelected(regiment);
                }
            }
        }

        /// <summary>
        /// Shows the regiment's stats compared with the item and stores them on the tutorial
        /// controller. It then offers the inspect-equip tutorial with "equipped" if the item
        /// reports an owner, otherwise "unequipped".
        /// </summary>
        public void OnItemSelected(IItemPresenter item)
        {
            _currentItem = item;
            IStatsPresenter stats =_currentRegiment.CompareStatsWithItem(item);
            _regimentStats.SetStats(stats);
            GameFlowManager._TutorialController.InspectedItemStats = stats;

            var equipState = "unequipped";
            if (item.GetEquippedBy() != null)
                equipState = "equipped";
            GameFlowManager._TutorialController.TryStartingTutorial(Tutorial.TutorialEntryPoint.InspectEquipItem, equipState, null);
        }

        /// <summary>
        /// Confirmation goes through a popup; the recovery itself happens in
        /// HandleOnRecoverAllConfirmed.
        /// </summary>
        private void OnRecoverAll()
        {
            _popupFactory.ShowRecoverAllUnitsInstaFinishPopup(HandleOnRecoverAllConfirmed, HandleOnRecoverAllCancelled);
        }

        /// <summary>
        /// One button both unlocks and promotes. A locked regiment is bought through its shop item,
        /// which hides the button. Otherwise the next star config must exist and be affordable
        /// before the promotion flow opens, and ShowCheerAnimation runs when that flow finishes.
        /// The tracking call is built first and sent only on success; each error return skips it.
        /// </summary>
        private void OnPromoteRegimentClicked()
        {
			var reg_call = _viewPresenter.Tracking.createPromoteCall();
			reg_call.Regiment = _currentRegiment.Id;
			
            if (_currentRegiment.State == RegimentState.Locked)
            {
                if (_currentRegiment.ShopItem == null)
                {
                    Alsanor.Services.ErrorAnalytics.Log.Error("Tried to unlock regiment, but ShopItem was null. Regiment is: " + _currentRegiment.Id);
                    return;
                }
                // Only the first cost entry is recorded as shards used; with no cost entries
                // ShardsUsed is never assigned.
                var costPresenter = HeroLinqEnumerable.FirstOrDefault(_currentRegiment.ShopItem.Cost);
                if (costPresenter != null)
                {
                    reg_call.ShardsUsed = (int)costPresenter.Amount;
                }
                _actionPresenter.BuyShopItem(_currentRegiment.ShopItem, new EmptyShopItemTransactionStatusObserver());
                _view.PromoteButtonWidget.gameObject.SetActive(false);
                reg_call.send();
            }
            else
            {
                var starPromotionInfo = _currentRegiment.NextStarConfig;
                if (starPromotionInfo == null)
                {
                    Alsanor.Services.ErrorAnalytics.Log.Error("Tried to promote regiment but next star level not available");
                    return;
                }
                if (!starPromotionInfo.Affordable)
                {
                    Alsanor.Services.ErrorAnalytics.Log.Error("Tried to promote regiment but not enough resources to pay for it");
                    return;
                }

				reg_call.XP = _currentRegiment.CurrentXP;
				reg_call.Rank = _currentRegiment.Level;
				reg_call.StarRank = starPromotionInfo.StarLevel;
				// The (int) cast drops any fractional part of the amount.
				reg_call.ShardsUsed = (int)starPromotionInfo.PromotionCost.Amount;
				
                // Stats from before the promotion are captured together with the view's stat
                // widgets and handed to the executor; the object is kept in a field.
                _regimentPromotionInformation = new PromotionInformation
                {
                    Regiment = _currentRegiment,
                    RegimentStatsBeforePromotion = _currentRegiment.Stats,
                    StarPromotionPresenter = starPromotionInfo,
                    UnitInfoStatWidgets = _view.RegimentStatsView.StatsList.StatWidgets,
                    OnFinished = ShowCheerAnimation,
                };

                _executor.ShowPromotionRewards(_regimentPromotionInformation);
                reg_call.send();
            }
        }

        private void OnOpenConsumablePopupClicked()
        {
            _popupFactory.ShowConsumablePopup(_currentRegiment, OnConsumablePopupClosed);
        }

        private void OnConsumableLockedClicked(Vector3 worldPosition)
        {
            _tooltipManager.CreateTooltipIfNecessary(LocalizationManager.GetLocalizedString("ConsumableButton_ConsumablesNotUnlocked_TooltipText", null), worldPosition, null);
        }

        /// <summary>
        /// Reloads only when the popup reports that the regiment's XP changed.
        /// </summary>
        private void OnConsumablePopupClosed(bool didRegimentXpChange)
        {
            if (didRegimentXpChange)
            {
                ReloadScreenContent();
            }
        }

        #endregion

        #region IRegimentPurchaseObserver impl

        /// <summary>
        /// Rebuilding the list moves the purchase subscription to the new first regiment. The
        /// purchased regiment is then selected and the grid scrolls to it.
        /// </summary>
        public void OnRegimentPurchase(string regimentId)
        {
            var regiment = _viewPresenter.GetRegiment(regimentId);
            var regiments = _viewPresenter.GetUnlockedPlayerRegiments();

            LoadRegiments(regiments);
            LoadRegiment(regiment);
            _view.TeleportToRegiment(_currentRegiment);
        }

        #endregion

        #region Recovery

        /// <summary>
        /// The cost is wrapped as a one-element sequence for CanAfford. If it is affordable, the
        /// button hides at once; otherwise the not-enough-diamonds popup shows that cost.
        /// </summary>
        private void HandleOnRecoverAllConfirmed()
        {
            if (_viewPresenter.CanAfford(HeroLinqEnumerable.Repeat(_regimentCollection.Recovery.InstantFinishCost, 1), false))
            {
                _actionPresenter.RecoverAll();
                _view.RecoverAll.gameObject.SetActive(false);
            }
            else
            {
                _popupFactory.ShowNotEnoughDiamondsPopup(_regimentCollection.Recovery.InstantFinishCost, "recover_all");
            }
        }

        /// <summary>
        /// Cancelling needs no action.
        /// </summary>
        private void HandleOnRecoverAllCancelled()
        { }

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
        /// A time change also rechecks button visibility, which can drop the recovery subscription
        /// once nothing is recovering.
        /// </summary>
        public void RemainingTimeChanged()
        {
            UpdateButtons();
            Refresh();
        }

        /// <summary>
        /// Recover All shows only while some regiment is recovering and the selected regiment is
        /// either recovering or absent. Example: collection recovering, current regiment Active, so
        /// the button is hidden. When nothing is recovering, the recovery subscription is dropped
        /// as well, and the next LoadRegiments restores it.
        /// </summary>
        public void UpdateButtons()
        {
            if (_regimentCollection == null || !_regimentCollection.IsAnyRegimentRecovering)
            {
                _view.RecoverAll.Hide();
                UnhookRecoveryListeners();
            }
            else if (_currentRegiment != null && !_currentRegiment.IsRecovering)
                _view.RecoverAll.Hide();
            else
                _view.RecoverAll.Show();
        }

        /// <summary>
        /// A full recovery plays the cheer only when the shown regiment is no longer recovering.
        /// </summary>
        public void FullRecovery()
        {
            if (_currentRegiment != null && !_currentRegiment.IsRecovering)
            {
                ShowCheerAnimation();
            }
        }

        #endregion

        #region IRegimentPromotionObserver implementation

        /// <summary>
        /// Fetches the current regiment again by id and redraws its stats: as a comparison with
        /// _currentItem when an item is being inspected, otherwise as plain stats along with its
        /// abilities.
        /// </summary>
        private void RefreshRegimentStats()
        {
            if (_currentRegiment != null)
            {
                _currentRegiment = _viewPresenter.GetRegiment(_currentRegiment.Id);
                if (_currentItem != null)
                    OnItemSelected(_currentItem);
                else
                {
                    _regimentStats.LoadRegiment(_currentRegiment);                    
                    _abilities.LoadAbilities(_currentRegiment.Abilities);
                }
            }
        }

        /// <summary>
        /// Ignores promotions of other regiments; for the shown regiment it reloads the items and
        /// the 3D base plate. _currentRegiment must be set when this runs.
        /// </summary>
        public void PromotionFinished(IRegimentPresenter regiment)
        {
            if (_currentRegiment.Id == regiment.Id)
            {
                _items.LoadItems(_currentRegiment);
                _view.Regiment3dWidget.UpdateRegimentBasePlate(regiment);
            }
        }

        #endregion

        #region IRegimentUpgradeObserver implementation

        /// <summary>
        /// Starting or finishing an upgrade needs no view change; only an applied upgrade refreshes
        /// stats.
        /// </summary>
        public void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
        }

        public void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
        }

        public void UpgradeApplied(IRegimentPresenter regiment)
        {
            RefreshRegimentStats();
        }

        #endregion
        #region IDisposable region

        /// <summary>
        /// Releases nothing; subscriptions are removed in OnExit instead.
        /// </summary>
        public void Dispose()
        { }

        #endregion
    }
}
