/*
 * Shows a payment-failure popup with a title, a description and one close button. An optional
 * callback runs after the widget is disposed. The shorter constructor supplies a localized default
 * button text and forwards to the full one. IsShown reports whether the widget reference is still
 * held.
 */
using HeroUI.Widgets;
using System;
using UnityEngine;

namespace HeroUI
{
    public class PaymentFailedPopup : IPopup
    {
        private PaymentFailedPopupWidget popup;
        private Action onCloseCallback;

        /// <summary>
        /// This overload takes the description before the title and swaps them when forwarding,
        /// because the full constructor expects the title first.
        /// </summary>
        public PaymentFailedPopup(IUnityResourceInstantiator factory, string localizedDescription, string localizedTitle, Action onClose = null) :
            this(factory, localizedTitle, localizedDescription, LocalizationManager.GetLocalizedString("Shop_InAppPurchaseValidationFailed_popup_closeButtonText"), onClose)
        {

        }

        public PaymentFailedPopup(IUnityResourceInstantiator factory, string localizedTitle, string localizedDescription, string localizedButtonText, Action onCloseCallback)
        {
            popup = factory.GetInstance<PaymentFailedPopupWidget>();
            this.onCloseCallback = onCloseCallback;
            popup.Show(localizedTitle, localizedDescription, localizedButtonText, HandleOnClosedClicked);
        }

        private void HandleOnClosedClicked()
        {
            // Close runs first so the widget is already gone when the callback executes.
            Close();
            if (onCloseCallback != null)
            {
                onCloseCallback();
            }
        }

        public void Close()
        {
            popup.Dispose();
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
