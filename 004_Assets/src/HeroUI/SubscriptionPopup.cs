/*
 * Drives a subscription offer popup. Setup must run once first: it wires the three buttons to the
 * public OnConfirmSimple, OnConfirmCost and OnCancel actions and hides the object. Show fills
 * labels from the presenter and hides optional labels whose text is empty. It picks the plain
 * confirm button when the offer is accepted and the cost button otherwise. If there is a waiting
 * time, it starts a recurring timer keyed "subscriptionPopupWidget" that rewrites the availability
 * label. Hide stops the timer under the same key and destroys the game object.
 */
using System;
using UnityEngine;
using HeroUI.Widgets;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;

namespace HeroUI
{
    public class SubscriptionPopupWidget : HeroUIWidget
    {
        public UILabel TitleLabel;
        public UILabel DescriptionLabel;
        public UILabel OfferLabel;
        public UILabel TotalRewardLabel;
        public UILabel SavedAmountLabel;
        public UILabel AvailabilityLabel;
        public UILabel ButtonSimpleLabel;
        public UISprite Illustration;



        public UIButton ConfirmButtonSimple;
        public ButtonWithCostWidget ConfirmButtonCost;
        public UIButton CancelButton;

        /// <summary>
        /// These actions are read when a button is clicked, so they can be assigned or replaced any
        /// time after Setup.
        /// </summary>
        public Action OnConfirmSimple;
        public Action OnConfirmCost;
        public Action OnCancel;

        /// <summary>
        /// Holds the presenter's availability text as a format with the time string at {0}, so each
        /// tick can reformat it.
        /// </summary>
        private string _availabilityFormatter = string.Empty;
        /// <summary>
        /// Stays null when the presenter has no waiting time, and then no timer is started.
        /// </summary>
        private IWaitingTimePresenter _waitingTime;

        public void Setup()
        {
            // Each handler looks up its action at click time, and a null action makes the click do
            // nothing.
            ConfirmButtonSimple.onClick.Add(new EventDelegate(() =>
            {
                if (OnConfirmSimple != null)
                {
                    OnConfirmSimple();
                }
            }));
            ConfirmButtonCost.Button.onClick.Add(new EventDelegate(() =>
            {
                if (OnConfirmCost != null)
                {
                    OnConfirmCost();
                }
            }));
            CancelButton.onClick.Add(new EventDelegate(() =>
            {
                if (OnCancel != null)
                {
                    OnCancel();
                }
            }));
            // The widget starts hidden, and only Show activates it.
            gameObject.SetActive(false);
        }
        public void Show(ISubscriptionPopupPresenter subscriptionPopupPresenter, INetworkStatusPresenter networkStatus)
        {
            TitleLabel.text = subscriptionPopupPresenter.Title;
            DescriptionLabel.text = subscriptionPopupPresenter.Description;
            if (string.IsNullOrEmpty(subscriptionPopupPresenter.Offer))
            {
                OfferLabel.gameObject.SetActive(false);
            }
            else
            {
                OfferLabel.gameObject.SetActive(true);
                OfferLabel.text = subscriptionPopupPresenter.Offer;
            }
            // The saved-amount label is shown and hidden together with the total reward, but its
            // text is not set here.
            if (string.IsNullOrEmpty(subscriptionPopupPresenter.TotalReward))
            {
                TotalRewardLabel.gameObject.SetActive(false);
                SavedAmountLabel.gameObject.SetActive(false);
            }
            else
            {
                TotalRewardLabel.gameObject.SetActive(true);
                SavedAmountLabel.gameObject.SetActive(true);
                TotalRewardLabel.text = subscriptionPopupPresenter.TotalReward;
            }
            // When availability is empty, the old formatter is kept. It is an empty string if Show
            // never received one.
            if (string.IsNullOrEmpty(subscriptionPopupPresenter.Availability))
            {
                AvailabilityLabel.gameObject.SetActive(false);
            }
            else
            {
                AvailabilityLabel.gameObject.SetActive(true);
                _availabilityFormatter = subscriptionPopupPresenter.Availability;
            }

            // An accepted offer shows only the plain button with ButtonText. Otherwise only the
            // cost button is shown with ButtonText and the localized cost, and it is initialised
            // with the network status before Show.
            if (subscriptionPopupPresenter.IsAccepted)
            {
                ConfirmButtonSimple.gameObject.SetActive(true);
                ConfirmButtonCost.gameObject.SetActive(false);
                ButtonSimpleLabel.text = subscriptionPopupPresenter.ButtonText;
            }
            else
            {
                ConfirmButtonSimple.gameObject.SetActive(false);
                ConfirmButtonCost.gameObject.SetActive(true);
                ConfirmButtonCost.Label.text = subscriptionPopupPresenter.ButtonText;
                ConfirmButtonCost.CostLabel.text = subscriptionPopupPresenter.CostPresenter.LocalizedCost;
                ConfirmButtonCost.Init(networkStatus);
                ConfirmButtonCost.Show();

            }
            // The sprite is replaced only when a name is supplied and the sprite reference is
            // assigned. Otherwise the prefab's sprite stays.
            if (!string.IsNullOrEmpty(subscriptionPopupPresenter.Illustration) && Illustration != null)
            {
                Illustration.spriteName = subscriptionPopupPresenter.Illustration;
            }

            _waitingTime = subscriptionPopupPresenter.WaitingTime;
            if (_waitingTime != null)
            {
                // Calling OnTimerUpdate right after scheduling fills the label at once instead of
                // leaving it blank until the first recurring event.
                GameFlowManager._TimerController.ScheduleRecurringEvent(1, OnTimerUpdate, "subscriptionPopupWidget");
                OnTimerUpdate();
            }

            gameObject.SetActive(true);
        }
        public void OnTimerUpdate()
        {
            if (_waitingTime != null)
            {
                string timeString = string.Empty;
                int remainingTime = _waitingTime.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds);

                // The threshold is 24*60*60 = 86400 seconds, one day. For example, 90000 remaining
                // seconds use TransformSecondsIntoTimeString2, while exactly 86400 or less use
                // TransformSecondsIntoTimeString.
                if (remainingTime > 24 * 60 * 60)
                {
                    timeString = StringUtils.TransformSecondsIntoTimeString2(remainingTime);
                }
                else
                {
                    timeString = StringUtils.TransformSecondsIntoTimeString(remainingTime);
                }

                // With an empty formatter, string.Format returns an empty string, so the label is
                // cleared.
                AvailabilityLabel.text = string.Format(_availabilityFormatter, timeString);
            }
        }

        public void Hide()
        {
            // Unscheduling uses the same key as Show and runs even when no timer was scheduled.
            // This stops ticks from reaching the widget once it is destroyed.
            GameFlowManager._TimerController.UnScheduleEvent("subscriptionPopupWidget");
            // Unity's overloaded null check keeps an already destroyed object from being touched
            // again.
            if (gameObject != null)
            {

                gameObject.SetActive(false);
                UnityEngine.GameObject.Destroy(gameObject);
            }
        }
    }

}
