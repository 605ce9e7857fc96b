/*
 * Widget for the payment-failure popup. Show fills its three labels with already-localized text
 * and stores the close action. HandleOnCloseClicked invokes that action when the close button is
 * pressed.
 */
using System;

namespace HeroUI.Widgets
{
    public class PaymentFailedPopupWidget : HeroUIWidget
    {
        public UILabel Title;
        public UILabel Description;
        public UILabel ButtonText;

        Action onCloseAction;

        public void Show(string localizedTitle, string localizedDescription, string localizedButtonText, Action onCloseAction)
        {
            Title.text = localizedTitle;
            Description.text = localizedDescription;
            ButtonText.text = localizedButtonText;
            this.onCloseAction = onCloseAction;
        }

        /// <summary>
        /// Does nothing if Show has not yet supplied an action.
        /// </summary>
        public void HandleOnCloseClicked()
        {
            if(onCloseAction != null)
            {
                onCloseAction();
            }
        }
    }
}
