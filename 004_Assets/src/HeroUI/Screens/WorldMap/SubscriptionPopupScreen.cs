/*
 * Runs a modal popup for the subscription offer, for an ongoing subscription, or for the message
 * shown when it has ended. Setup must run first: it duplicates the popup prefab into the UI root
 * and wires the confirm and cancel events. ShowOffer and ShowEnded each fill a
 * SubscriptionPopupPresenter with localized text, an illustration and a countdown, then show it.
 * Confirming while an offer is open starts an in-app purchase, and a successful purchase triggers
 * the world map's subscription operation. Every button path ends in Close, which runs and clears
 * the close callbacks and drops the widget, so Setup has to run again before the next show.
 */
using System;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.WorldMap
{
    public class SubscriptionPopupScreen : IPopup
    {
        #region members

        private IViewPresenter _viewPresenter;
        private IActionPresenter _actionPresenter;
        private ScreenServices _services;
        private ISubscriptionPresenter _subscription;
        private SubscriptionPopupWidget _subscriptionPopup;

        /// <summary>
        /// Callbacks pile up: each show adds one, and Close invokes them all once and then clears
        /// them.
        /// </summary>
        public Action OnClose;
        /// <summary>
        /// Set by ShowOffer. It is passed to the purchase and decides the tracking state.
        /// </summary>
        public string _source;
        #endregion

        #region public methods

        public SubscriptionPopupScreen(IViewPresenter viewPresenter, IActionPresenter actionPresenter, ScreenServices services)
        {
            _viewPresenter = viewPresenter;
            _actionPresenter = actionPresenter;
            _services = services;
        }

        /// <summary>
        /// Shows an offer for the new Gem Subscription
        /// </summary>
        /// <param name="subscription"></param>
        public void ShowOffer(ISubscriptionPresenter subscription, string source, Action onClose)
        {
            _subscription = subscription;
            _source = source;
            SubscriptionPopupPresenter presenter;
            // In the Open state the popup shows the remaining shipments and counts down to
            // NextReward, with no cost. Any other state builds the offer layout, using the first
            // cost entry and the offer validity countdown.
            if (subscription.State == SubscriptionState.Open)
            {
                presenter = new SubscriptionPopupPresenter(
                    LocalizationManager.GetLocalizedString("Subscription_Screen_Ongoing_Title"),
                    LocalizationManager.GetLocalizedString("Subscription_Screen_Ongoing_Description"),
                    LocalizationManager.GetLocalizedStringWithFormat("Subscription_Screen_Ongoing_RemainingShipments", subscription.RewardsRemaining),
                    null,
                    LocalizationManager.GetLocalizedString("Subscription_Screen_Ongoing_Availability"),
                    LocalizationManager.GetLocalizedString("Subscription_Screen_Ongoing_Confirm"),
                    LoadingConstants.SUBSCRIPTION_STARTED_ILLUSTRATION,
                    true, null, subscription.NextReward);
            }
            else
            {
                presenter = new SubscriptionPopupPresenter(
                    LocalizationManager.GetLocalizedString("Subscription_Screen_Title"),
                    LocalizationManager.GetLocalizedString("Subscription_Screen_Description"),
                    LocalizationManager.GetLocalizedStringWithFormat("Subscription_Screen_Offer", GetOfferReward(), GetOfferDays()),
                    LocalizationManager.GetLocalizedStringWithFormat("Subscription_Screen_TotalReward", GetTotalReward()),
                    null,
                    LocalizationManager.GetLocalizedString("Subscription_Screen_Confirm"),
                    LoadingConstants.SUBSCRIPTION_STARTED_ILLUSTRATION,
                    false,
                    subscription.Cost.FirstOrDefault(),
                    subscription.OfferValidity);
            }

            // Needs the widget created by Setup, because Close sets it back to null.
            _subscriptionPopup.Show(presenter, _services.ViewPresenter.NetworkStatus);
            // Added with +=, so two shows without a Close in between fire both callbacks.
            OnClose += onClose;

            // Sends an offer tracking event on every ShowOffer, including the ongoing layout.
            SendTrackingCallOffer();
        }

        /// <summary>
        /// Shows a thank you message for the completed Gem Subscription
        /// </summary>
        /// <param name="subscription"></param>
        /// <param name="onClose"></param>
        public void ShowEnded(ISubscriptionPresenter subscription, Action onClose)
        {
            _subscription = subscription;
            _subscriptionPopup.Show(new SubscriptionPopupPresenter(
                LocalizationManager.GetLocalizedString("Subscription_Screen_Ended_Title"),
                LocalizationManager.GetLocalizedString("Subscription_Screen_Ended_Description"),
                null,
                null,
                null,
                LocalizationManager.GetLocalizedString("Subscription_Screen_Ended_Confirm"),
                LoadingConstants.SUBSCRIPTION_ENDED_ILLUSTRATION,
                true,
                null,
                null
            ), _services.ViewPresenter.NetworkStatus);
            OnClose += onClose;
        }

        /// <summary>
        /// Callbacks are invoked and then cleared, and the widget is hidden and released. A second
        /// Close therefore does nothing.
        /// </summary>
        public void Close()
        {
            if (OnClose != null)
            {
                OnClose();
                OnClose = null;
            }

            if (_subscriptionPopup != null)
            {
                _subscriptionPopup.OnConfirmSimple -= OnConfirmSimpleClicked;
                _subscriptionPopup.OnConfirmCost -= OnConfirmSimpleClicked;
                _subscriptionPopup.OnCancel -= OnCancelClicked;
                _subscriptionPopup.Hide();
                _subscriptionPopup = null;
            }
        }

        public bool IsShown
        {
            get
            {
                // True only while the widget exists and its object is active in the hierarchy.
                return (this != null) && _subscriptionPopup != null && _subscriptionPopup.gameObject != null && _subscriptionPopup.gameObject.activeInHierarchy;
            }
        }

        public bool CanCloseWithBackButton
        {
            get { return true; }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Must run before ShowOffer or ShowEnded, because it creates the widget and subscribes the
        /// button handlers.
        /// </summary>
        public void Setup()
        {
            UnityEngine.GameObject prefab = ResourcesManager.Instance.Load(LoadingConstants.SUBSCRIPTION_POPUP) as UnityEngine.GameObject;
            SubscriptionPopupWidget template = prefab.GetComponent<SubscriptionPopupWidget>();
            _subscriptionPopup = UiUtils.DuplicateIntoUIRoot<SubscriptionPopupWidget>(template);
            _subscriptionPopup.Setup();
            _subscriptionPopup.OnConfirmSimple += OnConfirmSimpleClicked;
            _subscriptionPopup.OnConfirmCost += OnConfirmCostClicked;
            _subscriptionPopup.OnCancel += OnCancelClicked;
        }

        private void OnConfirmSimpleClicked()
        {
            Close();
        }

        private void OnConfirmCostClicked()
        {
            // A purchase starts only in the offer states. In any other state, confirming just
            // closes the popup.
            if (_subscription.State == SubscriptionState.OfferSeen ||
                _subscription.State == SubscriptionState.OfferAvailable)
            {
                var shopItem = _viewPresenter.GetShopItem("currency.diamonds.subscription.30days");
                // Both callbacks close the popup. Only the success path triggers the world map's
                // subscription operation first.
                _actionPresenter.BuyInAppShopItem(shopItem, _source,
                   () =>
                   {
                       var wmLoader = (WorldMapLoader)GameFlowManager._GameLoader;
                       var WorldMapViewController = wmLoader._WorldMapController;
                       WorldMapViewController.TriggerSubscriptionOperation();
                       Close();
                   },
                   () =>
                   {
                       DebugLog.Error("Failed to purchase Subscription deal!");
                       Close();
                   }
               );
            }
            else
            {
                Close();
            }
        }

        private void OnCancelClicked()
        {
            Close();
        }

        /// <summary>
        /// Returns the first reward's amount, or -1 when the list is empty.
        /// </summary>
        private int GetOfferReward()
        {
            var rewards = _subscription.Rewards;
            if (rewards.Count > 0)
            {
                return rewards[0].Amount;
            }
            return -1;
        }

        /// <summary>
        /// Passed as the days argument of the offer text.
        /// </summary>
        private int GetOfferDays()
        {
            return _subscription.RewardsCount;
        }

        /// <summary>
        /// Returns the first total-reward amount, or -1 when the list is empty.
        /// </summary>
        private int GetTotalReward()
        {
            var rewards = _subscription.TotalRewards;
            if (rewards.Count > 0)
            {
                return rewards[0].Amount;
            }
            return -1;
        }

        private void SendTrackingCallOffer()
        {
            var tracking = GameFlowManager._TrackingController.createEventCall();
            tracking.Offer = "offer_subscription30d_80";
            // The state is "shown" when the source is "popup", and "opened" for any other source.
            tracking.State = _source == "popup" ? "shown" : "opened";
            tracking.send();
        }
        #endregion
    }
}
