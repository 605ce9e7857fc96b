/*
 * Wraps a bad-connection widget as a popup shown while a payment connects to the server. It counts
 * as shown until Close disposes the widget and clears the reference, and the back button cannot
 * close it.
 */
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI
{
    public class PaymentConnectingToServerPopup : IPopup
    {
        IUIWidget popup;

        public PaymentConnectingToServerPopup(IUnityResourceInstantiator uiFactory)
        {
            popup = uiFactory.GetInstance<BadConnectionPopupWidget>();
        }

        public void Close()
        {
            popup.Dispose();
            // Clearing the reference is what makes IsShown report false.
            popup = null;
        }

        public bool IsShown
        {
            get
            {
                return popup != null;
            }
        }

        public bool CanCloseWithBackButton
        {
            get
            {
                return false;
            }
        }
    }
}
