/*
 * A popup widget that closes by disposing itself, counts as shown while its game object is active
 * in the hierarchy, and may be dismissed with the back button.
 */
using UnityEngine;

namespace HeroUI
{
    public class PaymentDeferredPopupWidget : HeroUIWidget, IPopup
    {
        public void Close()
        {
            Dispose();
        }

        public bool IsShown
        {
            get
            {
                return gameObject.activeInHierarchy;
            }
        }

        public bool CanCloseWithBackButton
        {
            get
            {
                return true;
            }
        }
    }
}
