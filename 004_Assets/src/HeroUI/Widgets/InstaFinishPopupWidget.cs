/*
 * Extends the generic popup with a remaining-time label and a cost button that is initialized with
 * the network status. Show fills the base popup with the cost, then sets the time. The label is
 * optional: when the prefab has none, time updates do nothing, while UpdateCost still changes the
 * price on the button.
 */
using System;
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
    /// <summary>
    /// The popup that offers to finish a running timer (forging, exploring, recovering) at once for its cost.
    /// </summary>
    public class InstaFinishPopupWidget : PopupWidget
    {
        public UILabel RemainingTimeLabel;

        public void Init(INetworkStatusPresenter networkStatus)
        {
            ConfirmCostButton.Init(networkStatus);
        }

        public void Show(string title, string description, string remainingTime, string closeButtonText,
            Action closeButtonAction, string confirmButtonText, Action confirmButtonAction, ICostPresenter cost)
        {
            Show(title, description, closeButtonText, closeButtonAction, confirmButtonText, confirmButtonAction, cost);
            UpdateRemainingTime(remainingTime);
        }

        public void UpdateRemainingTime(string remainingTime)
        {
            if (RemainingTimeLabel != null)
            {
                RemainingTimeLabel.text = remainingTime;
            }
        }

        public void UpdateCost(ICostPresenter cost)
        {
            ConfirmCostButton.SetCostPresenter(cost);
        }
    }
}
