/*
 * Popup widget for the credits screen. Show only stores the instantiator and the close callback,
 * Close disposes the widget, and HandleClose runs the stored callback if one was given. It always
 * reports itself as shown and as closable by the back button.
 */
using UnityEngine;
using System;
using HeroUI;

namespace HeroUI.Credits
{
    public class CreditsScreenPopupWidget : HeroUIWidget, IPopup
    {
        private IUnityResourceInstantiator _instantiator;
        private Action _onClose;

        public void Show(IUnityResourceInstantiator instantiator, Action onClose)
        {
            this._instantiator = instantiator;
            this._onClose = onClose;
        }

        public bool IsShown
        {
            get { return true; }
        }

        public void Close()
        {
            Dispose();
        }

        public void HandleClose()
        {
            if (_onClose != null)
            {
                _onClose();
            }
        }

        public bool CanCloseWithBackButton
        {
            get { return true; }
        }
    }
}
