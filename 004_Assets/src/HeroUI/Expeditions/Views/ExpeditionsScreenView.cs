/*
 * Drives the expedition screen. Init fetches the expedition data and wires up the tab, rewards and
 * slot grids, and UpdateExpeditionState rebuilds the slots and shows one of three layouts
 * according to the data's state. In the Available layout the player picks a tab and places
 * regiments; each placement updates the data and the shown rewards and enables the confirm button.
 * Running shows only the running expedition with a timer, and Claimable shows its rewards with a
 * collect button. Init must run before UpdateExpeditionState or RefreshTime, since both read
 * _expeditions.
 */
using System;
using System.Linq;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Expeditions.Views
{
    public class ExpeditionsScreenView : BaseScreenView
    {
	    public UILabel ExperienceRewardLabel;
	    public UITweener ExperienceFlash;
	    public ExpeditionsSlotsGrid SlotsGrid;
	    public RewardsGridWidget RewardsGrid;
	    public ExpeditionsTabsWidget ExpeditionButtonsGrid;

	    public GameObject ExpeditionButtonPrefab;

	    public UILabel TimeLeftLabel;
	    public GameObject TimerObject;
	    public ButtonWithCostWidget ConfirmButton;

        private IExpeditionDataPresenter _expeditions;
        private IExpeditionPresenter _selectedExpedition;

        public Action OnClose;
        public Action OnConfirm;
        /// <summary>
        /// Setting this also marks the tab in the grid and shows the expedition's rewards; the
        /// value must be non-null because ShowExpeditionRewards reads its members.
        /// </summary>
        public IExpeditionPresenter SelectedExpedition
        {
            get { return _selectedExpedition; }
            set
            {
                _selectedExpedition = value;
                ExpeditionButtonsGrid.SelectExpedition(value);
                ShowExpeditionRewards(_selectedExpedition);
            }
        }

        public GameObject StateRunning;
        public GameObject StateAvailable;
        

	    /// <summary>
	    /// IsActive becomes true at once, while the world map camera is switched off and OnShow
	    /// runs only when the alpha transition finishes.
	    /// </summary>
	    public override void Show()
	    {
            gameObject.SetActive(true);
            AlphaTransition.SetOnFinished(() =>
	        {
		        ViewManager.ToggleWorldMapCam(false);
		        OnShow();
	        });

	        IsActive = true;
        }

	    /// <summary>
	    /// The world map camera is turned back on before the hide animation starts. The object is
	    /// deactivated in OnHide, either when the animation ends or right away when there is no
	    /// Anim.
	    /// </summary>
	    public override void Hide()
	    {
		    ViewManager.ToggleWorldMapCam(true);

		    if (Anim != null)
		    {
			    Anim.Play(HideAnim, OnHide);
		    }
		    else
		    {
			    OnHide();
		    }

		    IsActive = false;
	    }

	    protected override void OnShow()
        {
            gameObject.SetActive(true);
        }

	    protected override void OnHide()
        {
            gameObject.SetActive(false);

			SlotsGrid.Hide();
        }

        public void OnCloseClicked()
        {
            if (OnClose != null)
                OnClose();
        }

        public void OnConfirmClicked()
        {
            if (OnConfirm != null)
            {
                OnConfirm();
            }
        }

        /// <summary>
        /// Tab activation and slot purchase handlers are subscribed here, while the regiment
        /// placement handler is assigned later in UpdateExpeditionState. The confirm button starts
        /// with its cost hidden.
        /// </summary>
        public void Init()
        {
            _expeditions = Services.ViewPresenter.GetExpeditions();

            (ExpeditionButtonsGrid).Init(Services, _expeditions);
            (ExpeditionButtonsGrid).OnTabActivated += HandleTabSelectionChanged;

            (RewardsGrid).Init(Services);

            (SlotsGrid).OnBuySlot += HandleOnBuySlotTapped;

            ConfirmButton.Init(
                Services.NetworkStatus,
                new ButtonWithCostWidgetDisplayOptions()
            );

            ConfirmButton.HideCost();
        }

        /// <summary>
        /// Updates the label only in the Running state; in any other state the label keeps its last
        /// text.
        /// </summary>
        public void RefreshTime()
        {
            if (_expeditions.State == ExpeditionState.Running)
            {
                TimeLeftLabel.text = LocalizationManager.GetLocalizedStringWithFormat(NamingConventions
                    .Localization.Expedition_Timer_Label,
                    StringUtils.TransformSecondsIntoTimeString(
                        _expeditions.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds)));
            }
        }
        
        /// <summary>
        /// Defaults the selection to the first expedition, which needs a non-empty list. The
        /// rewards are shown again after the reset so they match the cleared regiments. The confirm
        /// button stays disabled until HandleRegimentPutInSlot enables it.
        /// </summary>
        private void ShowAvailableState()
        {
            DebugLog.Info("Expedition: Showing Available State");

            if (SelectedExpedition == null)
            {
                SelectedExpedition = _expeditions.Expeditions.ElementAt(0);
            }

            _expeditions.ResetRegimentsAndRewards();
            ShowExpeditionRewards(SelectedExpedition);

            if (ConfirmButton != null)
            {
                ConfirmButton.Label.text = LocalizationManager
                    .GetLocalizedString(NamingConventions.Localization.Button_Start_Expedition);
            }
            
            SlotsGrid.ShowAllSlots();
            ExpeditionButtonsGrid.ShowAllExpeditions();

            ConfirmButton.gameObject.SetActive(true);
            ConfirmButton.Disable();

            TimerObject.SetActive(false);
        }

        /// <summary>
        /// Forces the selection to the running expedition and hides the confirm button while the
        /// timer is shown.
        /// </summary>
        private void ShowRunningState()
        {
            DebugLog.Info("Expedition: Showing Running State");

            SelectedExpedition = _expeditions.RunningExpedition;
            
            SlotsGrid.ShowOnExpedition();
            ExpeditionButtonsGrid.ShowOnlyExpedition(_expeditions.RunningExpedition);

            ConfirmButton.gameObject.SetActive(false);
            TimerObject.SetActive(true);
            RefreshTime();
        }

        /// <summary>
        /// Leaves SelectedExpedition unchanged and shows the claimable expedition's rewards
        /// directly. RefreshTime does nothing here, since the state is not Running.
        /// </summary>
        private void ShowClaimableState()
        {
            DebugLog.Info("Expedition: Showing Claimable State");
            
            ShowExpeditionRewards(_expeditions.ClaimableExpedition);
            
            SlotsGrid.ShowOnExpedition();
            ExpeditionButtonsGrid.ShowOnlyExpedition(_expeditions.ClaimableExpedition);
            
            RefreshTime();
            
            if (ConfirmButton != null)
            {
                ConfirmButton.Label.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization
                    .Button_Collect_Expedition);
            }
            
            TimerObject.SetActive(false);
            ConfirmButton.HideCost();
            ConfirmButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// The XP label is hidden when Xp is 0, though its text is still set.
        /// </summary>
        private void ShowExpeditionRewards(IExpeditionPresenter selectedExpedition)
        {
            RewardsGrid.ShowRewards(selectedExpedition.RewardPreviews);

            if (ExperienceRewardLabel != null)
            {
                ExperienceRewardLabel.gameObject.SetActive(selectedExpedition.Xp != 0);
                ExperienceRewardLabel.text = LocalizationManager
                    .GetLocalizedStringWithFormat(NamingConventions.Localization.Expedition_XP_Reward,
                        selectedExpedition.Xp);
            }
        }

	    /// <summary>
	    /// Writes the field instead of using the setter, so the grid's SelectExpedition is not
	    /// called for a tab that is already active. The flash tween replays from its start on every
	    /// change.
	    /// </summary>
	    private void HandleTabSelectionChanged(ExpeditionButton tab)
		{
            ExpeditionButtonsGrid.RefreshButtons();
            _selectedExpedition = tab.Expedition;
            ShowExpeditionRewards(SelectedExpedition);
            ExperienceFlash.ResetToBeginning();
			ExperienceFlash.PlayForward();
        }

	    /// <summary>
	    /// Any state other than the three cases leaves the rewards cleared and shows no layout. The
	    /// placement handler is assigned with =, so repeated calls keep a single handler.
	    /// </summary>
	    public void UpdateExpeditionState()
        {
            RewardsGrid.Clear();
            SlotsGrid.Init(Services, _expeditions.Slots);

            SlotsGrid.OnRegimentPutIntoSlot = HandleRegimentPutInSlot;
            
            switch(_expeditions.State)
            {
                case ExpeditionState.Available:
                    ShowAvailableState();
                    break;
                case ExpeditionState.Running:
                    ShowRunningState();
                    break;
                case ExpeditionState.Claimable:
                    ShowClaimableState();
                    break;
            }
        }
		
		/// <summary>
		/// The expedition with the same Id is looked up again after the update, so the rewards
		/// shown come from the updated data.
		/// </summary>
		private void HandleRegimentPutInSlot(int slotId, IRegimentPresenter regiment)
        {
            _expeditions.UpdateRegimentAndRewards(slotId, regiment);
            SelectedExpedition = _expeditions.Expeditions.FirstOrDefault(exp => exp.Id.Equals(_selectedExpedition.Id));
			ConfirmButton.Enable();
        }

        /// <summary>
        /// The tracking record names the item "expedition_slot" with the slot id and travels with
        /// the purchase. The popup's confirm starts the payment, and the unlock runs only after the
        /// payment succeeds. A payment failure does nothing here, while an unlock failure shows a
        /// failure popup.
        /// </summary>
        private void HandleOnBuySlotTapped(IExpeditionSlotPresenter slot)
        {
            DebugLog.Info("HandleOnBuySlotTapped{0}", slot.Id);
            Hero.Tracking.TrackPurchaseData track = Services.ViewPresenter.Tracking.createPurchaseCall();
            track.Item = "expedition_slot";
            track.Card = slot.Id;
            Services.PopupFactory.ShowBuySlotPopup(slot, () =>
            {
                DebugLog.Info("HandleOnBuySlotConfirm{0}", slot.Id);
                Services.Purchases.PurchaseWithCost(slot.Cost, () =>
                {
                    Services.ViewPresenter.ExpeditionActions.UnlockSlot(slot.Id, () =>
                    {
                        // The unlock callback may arrive after the view was destroyed or hidden.
                        // Unity's null comparison on this catches a destroyed view, and only an
                        // active view refreshes its slots.
                        if (this != null && gameObject != null && gameObject.activeInHierarchy && SlotsGrid != null)
                        {
                            SlotsGrid.UpdateSlots(_expeditions.Slots);
                        }
                    },
                    () =>
                    {
                        Services.PopupFactory.ShowNetworkOperationFailedPopup(NamingConventions.Localization
                                .Unlock_Slot_Failed_Title,
                            NamingConventions.Localization.Unlock_Slot_Failed_Subtitle, () => { });
                    });
                }, () => { }, track);
            });
        }
	}
}
