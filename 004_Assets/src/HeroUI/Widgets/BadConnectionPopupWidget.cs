using System;
using System.Collections;
using UnityEngine;

namespace HeroUI.Widgets
{
    // The popup shown while the connection is bad; when it has been up for the given seconds it calls onTimeout.
    public class BadConnectionPopupWidget : PopupWidget
    {
        public void Show(string title, string description, string closeButtonText, Action closeButtonAction,
            string confirmButtonText, Action confirmButtonAction, float timeoutSeconds, Action onTimeout)
        {
            Show(title, description, closeButtonText, closeButtonAction, confirmButtonText, confirmButtonAction);
            StartCoroutine(WaitForTimeout(timeoutSeconds, onTimeout));
        }

        private IEnumerator WaitForTimeout(float seconds, Action onTimeout)
        {
            yield return new WaitForSeconds(seconds);
            if (onTimeout != null)
            {
                onTimeout();
            }
        }
    }
}
