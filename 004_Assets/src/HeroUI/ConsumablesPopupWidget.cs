/*
 * Popup for choosing a consumable and applying it to one regiment, with a preview of the XP gain
 * and then an animation of it. Show stores the services, rebuilds one widget per consumable, sets
 * up the portrait and cost button, and preselects a consumable. Selecting a consumable queries its
 * effect on the regiment to set the main and preview XP sliders. Applying goes through a purchase;
 * on success it asks the action presenter to consume and queues visual steps: disable the button,
 * animate each level segment, play level-ups, then reselect to refresh. Closing is refused while a
 * consumable is being applied, and onClose receives whether XP changed.
 */
using BattleView;
using Hero.Tracking;
using HeroLinq;
using HeroUI.Consumables;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using System.Collections.Generic;
using UnityEngine;

namespace HeroUI
{
    public class ConsumablesPopupWidget : HeroUIWidget, IPopup
    {
        /// <summary>
        /// Owned by this popup: filled by CreateConsumableWidgets and disposed and emptied by
        /// DisposeWidgets.
        /// </summary>
        private List<ConsumableWidget> _consumableWidgets = new List<ConsumableWidget>();
        public UIGrid _Grid;
        public UILabel ConsumableNameLabel;
        public UILabel ConsumableDescriptionLabel;
        public ButtonWithCostWidget _CostButton;
        public GameObject NoConsumables;

        public BattleResultsPortrait RegimentPortrait;
        public UISlider XpSlider;
        public UISlider XpPreviewSlider;
        public UILabel XpTextLabel;
        public UILabel RegimentNameLabel;
        public UILabel RegimentRankLabel;
        public AudioClip RankUpSound;
                
        private IViewPresenter _viewPresenter;
        private IEnumerable<IConsumablePresenter> _consumables;
        private IConsumablePresenter _currentlySelectedConsumable;
        private IActionPresenter _actions;
        private ScreenServices _screenServices;
        private IRegimentPresenter _regiment;
        private System.Action<bool> _onClose;

        /// <summary>
        /// One queue shared by every apply; selection clicks are ignored while it runs.
        /// </summary>
        private VisualSteps _visualSteps = new VisualSteps();
        /// <summary>
        /// Passed to onClose; reset on each Show and set once any consumable is applied.
        /// </summary>
        private bool _didRegimentChangeXp;
        /// <summary>
        /// Set just before the consume request and cleared in its completion callback; blocks the
        /// close button and the back button meanwhile.
        /// </summary>
        private bool _isCurrentlyApplyingConsumable = false;

        public void Show(IRegimentPresenter regiment, IViewPresenter viewPresenter, IUnityResourceInstantiator uiFactory, IActionPresenter actions, ScreenServices screenServices, INetworkStatusPresenter networkStatus, System.Action<bool> onClose)
        {
            _actions = actions;
            _screenServices = screenServices;
            _viewPresenter = viewPresenter;
            _onClose = onClose;
            _didRegimentChangeXp = false;

            var consumables = _viewPresenter.GetConsumables();

            // Old widgets are disposed first, so showing the popup again does not leave duplicates
            // in the grid.
            DisposeWidgets();
            CreateConsumableWidgets(consumables, uiFactory);

            InitRegimentPortrait(regiment, uiFactory);
            InitCostButton(networkStatus);

            // Must come after InitRegimentPortrait and InitCostButton, because SelectConsumable
            // reads _regiment and shows or hides the cost button.
            PreselectConsumable();
        }

        void OnDestroy()
        {
            UnhookListeners();
        }

        private void InitRegimentPortrait(IRegimentPresenter regiment, IUnityResourceInstantiator uiFactory)
        {
            _regiment = regiment;
            var rewardPortraitDisplayOptions = new BattleResultsPortraitDisplayOptions
            {
                DisableCollider = true
            };

            var regimentDisplayOptions = new RegimentDisplayOptions
            {
                DisableCollider = true,
                KeepImprovementHidden = true,
                ProgressBar = false
            };

            RegimentPortrait.Init(
                    regiment, 
                    null, 
                    uiFactory, 
                    0, 
                    regiment.Stats.Stats[StatType.XP].Value, 
                    false, 
                    RegimentPortrait.transform.parent, 
                    rewardPortraitDisplayOptions,
                    regimentDisplayOptions
                );
            RegimentPortrait.Show();

            RegimentNameLabel.text = LocalizationManager.GetLocalizedString(regiment.Name);
            XpTextLabel.text = StringUtils.FormatRegimentXpForProgressBar(regiment.CurrentXP, regiment.MaxLevelXP, regiment.HasNextRank, new StringUtils.FormatRegimentXpForProgressBarDisplayOptions() {});
            XpSlider.value = regiment.LevelProgress;
            // The preview bar stays empty until a selection sets it.
            XpPreviewSlider.value = 0;
        }

        private void InitCostButton(INetworkStatusPresenter networkStatus)
        {
            var options = new ButtonWithCostWidgetDisplayOptions
            {
            };
            _CostButton.Init(networkStatus, options);
            // Starts hidden; SelectConsumable shows it only for a consumable with an amount above
            // zero.
            _CostButton.Hide();
        }

        private void CreateConsumableWidgets(IEnumerable<IConsumablePresenter> consumables, IUnityResourceInstantiator uiFactory)
        {
            ConsumableDisplayOptions displayOptions = new ConsumableDisplayOptions
            {
                DisableCollider = false,
                AmountDisplayOption = ConsumableAmountDisplayOptions.FancyAmount
            };

            foreach (var consumable in consumables)
            {
                // Each widget is parented to the grid and reports clicks to
                // SelectConsumableWithWidget; the grid is repositioned once, after all widgets are
                // added.
                var widget = uiFactory.CreateInstanceFromPath<ConsumableWidget>(LoadingConstants.CONSUMABLE_WIDGET, _Grid.transform, Vector3.zero);
                widget.Init(consumable, displayOptions, SelectConsumableWithWidget);
                _consumableWidgets.Add(widget);
            }
            _Grid.Reposition();
        }

        /// <summary>
        /// Picks the first widget whose amount is above zero; for amounts 0, 3, 5 that is the
        /// second. If none has stock, the first widget is selected, which shows the no-consumables
        /// state.
        /// </summary>
        private void PreselectConsumable()
        {
            var selectedWidget = false;
            foreach (var widget in _consumableWidgets)
            {
                if (widget.Consumable.Amount > 0)
                {
                    SelectConsumableWithWidget(widget.Consumable, widget);
                    selectedWidget = true;
                    break;
                }
            }

            if (!selectedWidget)
            {
                var firstWidget = _consumableWidgets.First();
                SelectConsumableWithWidget(firstWidget.Consumable, firstWidget);
            }
        }

        /// <summary>
        /// Run by Close after Dispose; drops the regiment and selection and releases widgets and
        /// the network listener.
        /// </summary>
        private void Cleanup()
        {
            _regiment = null;
            _currentlySelectedConsumable = null;
            DisposeWidgets();
            UnhookListeners();
        }

        private void DisposeWidgets()
        {
            foreach (var widget in _consumableWidgets)
            {
                widget.Dispose();
            }
            _consumableWidgets.Clear();
        }

        private void UnhookListeners()
        {
            // Guarded because this also runs from OnDestroy, when the button reference may be
            // gone.
            if (_CostButton != null)
            {
                _CostButton.UnlistenNetworkStatus();
            }
        }

        public void HandleOnCloseClicked()
        {
            if (!_isCurrentlyApplyingConsumable)
            {
                Close();
            }
        }

        /// <summary>
        /// Returns early while steps run, so the selection cannot change mid-animation; otherwise
        /// it updates the panel and then highlights only the clicked widget.
        /// </summary>
        private void SelectConsumableWithWidget(IConsumablePresenter consumable, ConsumableWidget widgetToSelect)
        {
            if (_visualSteps.IsRunning)
            {
                return;
            }
            
            SelectConsumable(consumable);

            foreach (var widget in _consumableWidgets)
            {
                if (widget == widgetToSelect)
                {
                    widget.Select();
                }
                else
                {
                    widget.Deselect();
                }
            }
        }

        /// <summary>
        /// Swaps the fresh presenter into every widget with the same Id and makes it the current
        /// selection, so later queries see the new amount.
        /// </summary>
        private void UpdateConsumable(IConsumablePresenter consumable)
        {
            foreach (var widget in _consumableWidgets)
            {
                if (widget.Consumable.Id == consumable.Id)
                {
                    widget.ChangeConsumable(consumable);
                }
            }
            _currentlySelectedConsumable = consumable;
        }

        /// <summary>
        /// Fills the info panel for a consumable. It also runs as the last queued step after an
        /// apply, to refresh from the updated presenter.
        /// </summary>
        private void SelectConsumable(IConsumablePresenter consumable)
        {
            _currentlySelectedConsumable = consumable;
            if (consumable.Amount > 0)
            {
                _CostButton.SetCostPresenter(consumable.Cost);
                _CostButton.Show();
                _CostButton.Enable();

                NoConsumables.SetActive(false);
            }
            else
            {
                _CostButton.Hide();

                NoConsumables.SetActive(true);
            }

            var currentLevelProgress = consumable.QueryConsumeWith(_regiment);
            // Only the first progress entry is read: XP and progress before it drive the main bar,
            // and progress after it drives the preview bar.
            var firstLevelProgress = currentLevelProgress.First();
            var xp = firstLevelProgress.XpBefore;

            XpSlider.value = firstLevelProgress.ProgressBefore;

            ConsumableNameLabel.text = consumable.LocalizedName;
            ConsumableDescriptionLabel.text = consumable.LocalizedDescription;
            RegimentRankLabel.text = LocalizationManager.GetLocalizedStringWithFormat("Barracks_StatHeader_RegimentRankAndLevel", LocalizationManager.GetLocalizedString(_regiment.ClassName), _regiment.Level);
            // The display options give the current XP a white colour on this label.
            XpTextLabel.text = StringUtils.FormatRegimentXpForProgressBar(
                    xp, _regiment.MaxLevelXP, 
                    _regiment.HasNextRank,
                    new StringUtils.FormatRegimentXpForProgressBarDisplayOptions() { 
                        CurrentXpSpecialColorRRGGBB = "ffffff" 
                    });
            // With no stock the preview bar is cleared, so no gain is suggested.
            if (consumable.Amount > 0)
            {
                XpPreviewSlider.value = firstLevelProgress.ProgressAfter;
            }
            else
            {
                XpPreviewSlider.value = 0;
            }
        }

        /// <summary>
        /// Builds the tracking record for this purchase, then charges the consumable's cost.
        /// ApplyConsumable is the success callback, and the failure callback does nothing.
        /// </summary>
        public void HandleOnApplyConsumableButtonClicked()
        {
            var purchaseData = _screenServices.TrackingController.createPurchaseCall();
            purchaseData.Item = "apply_xp";
            purchaseData.Card = _currentlySelectedConsumable.Id;
            purchaseData.Timer = 0;

            this._screenServices.Purchases.PurchaseWithCost(
                _currentlySelectedConsumable.Cost,
                ApplyConsumable,
                () => { },
                purchaseData
            );
        }

        private void ApplyConsumable()
        {
            // Queried before the consume request, so the animation starts from the regiment's
            // pre-consumption values.
            var currentLevelProgress = _currentlySelectedConsumable.QueryConsumeWith(_regiment);
            _isCurrentlyApplyingConsumable = true;
            _actions.ApplyConsumable(_regiment, _currentlySelectedConsumable, 
                () =>
                {
                    _isCurrentlyApplyingConsumable = false;
                    // On completion the regiment is re-read from the view presenter, so later
                    // selections use its new XP and level.
                    _regiment = _viewPresenter.GetRegiment(_regiment.Id);
                }
            );
            // The animation is queued right after the request is sent, without waiting for its
            // completion callback.
            OnConsumedStarted(currentLevelProgress);
        }

        /// <summary>
        /// onClose is invoked before Dispose and Cleanup, while the popup's state is still intact.
        /// </summary>
        public void Close()
        {
            if (_onClose != null)
            {
                _onClose(_didRegimentChangeXp);
            }
            Dispose();
            Cleanup();
        }

        public bool IsShown
        {
            get { return gameObject.activeInHierarchy; }
        }

        public bool CanCloseWithBackButton
        {
            get
            {
                return !_isCurrentlyApplyingConsumable;
            }
        }

        private void OnConsumedStarted(IEnumerable<LevelProgress> levelProgressList)
        {
            // Re-reads the consumable so its widget shows the reduced amount before the animation
            // starts.
            UpdateConsumable(_viewPresenter.GetConsumable(_currentlySelectedConsumable.Id));

            var count = levelProgressList.Count();
            _didRegimentChangeXp = true;
            _visualSteps.AddStep(new ExecuteActionVisualStep(() => { _CostButton.Disable(); }));

            for (int i = 0; i < count; ++i)
            {
                var levelProgress = levelProgressList.ElementAt(i);
                // One or two segments take 0.5 s each. With more, the first takes 0.5 s and the
                // rest 0.5 / count; for four segments that is 0.5 + 3 × 0.125 = 0.875 s in all.
                var animationDuration = count <= 2 || i <= 0 ? 0.5f : 0.5f / count;

                _visualSteps.AddStep(new AnimateXpVisualStep(this, XpSlider, XpPreviewSlider, XpTextLabel, _regiment.HasRank(levelProgress.LevelAfter+1), levelProgress.XpBefore, levelProgress.XpAfter, levelProgress.XpForNextLevel, levelProgress.ProgressBefore, levelProgress.ProgressAfter, animationDuration));

                // A level-up step follows the XP animation for its segment, so the portrait and
                // rank label change between bar fills.
                if (levelProgress.IsLevelUP)
                {
                    var rankText = LocalizationManager.GetLocalizedStringWithFormat("Barracks_StatHeader_RegimentRankAndLevel", LocalizationManager.GetLocalizedString(_regiment.ClassName), levelProgress.LevelAfter);
                    _visualSteps.AddStep(new HeroUI.Consumables.LevelUpVisualStep(
                        RegimentPortrait._animator, 
                        RegimentPortrait._animationEvent, 
                        RegimentPortrait._levelUpWidget, 
                        RegimentPortrait._levelUpRank, 
                        _regiment.LocalizedRankNameForLevel(levelProgress.LevelAfter), 
                        levelProgress.FrameRarityAfter, 
                        levelProgress.FrameSpriteNameAfter, 
                        RegimentRankLabel, 
                        rankText, 
                        RankUpSound));
                }
            }
            // Last step: reselecting rebuilds the sliders, labels and cost button from the
            // refreshed consumable and regiment.
            _visualSteps.AddStep(new ExecuteActionVisualStep(() => { SelectConsumable(_currentlySelectedConsumable); }));
        }
    }
}
