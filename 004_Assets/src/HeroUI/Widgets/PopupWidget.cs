/*
 * Popup with a title, a description, a close button and a confirm button that can be replaced by a
 * cost button. Show fills whichever labels exist and stores the two callbacks. The click handlers
 * run them, and Hide deactivates and disposes the popup.
 */
using System;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class PopupWidget :
        UIWidget<PopupWidget>
    {

        public UILabel Title;
        public UILabel Description;
        public UILabel ConfirmButtonLabel;
        public UILabel CloseButtonLabel;
        public Transform WidgetPosition;

        public UIButton ConfirmButton;
        public ButtonWithCostWidget ConfirmCostButton;
        public UIButton CancelButton;

        private Action _onConfirm;
        private Action _onClose;

        public void Show(string title, string description, string closeButtonText, Action closeButtonAction,
            string confirmButtonText, Action confirmButtonAction, ICostPresenter buttonCost = null)
        {
            if (Title != null)
            {
                Title.text = title;
            }

            if (Description != null)
            {
                Description.text = description;
            }

            if (ConfirmButtonLabel != null)
            {
                ConfirmButtonLabel.text = confirmButtonText;
            }

            if (CloseButtonLabel != null)
            {
                CloseButtonLabel.text = closeButtonText;
            }

            // With a cost, the plain confirm button is swapped for ConfirmCostButton, which gets
            // the confirm text and a one-element cost array; ConfirmCostButton must be assigned
            // for this path.
            if (buttonCost != null)
            {
                ConfirmCostButton.Label.text = confirmButtonText;
                ConfirmButton.gameObject.SetActive(false);
                ConfirmCostButton.gameObject.SetActive(true);
                ConfirmCostButton.SetCostPresenter(new[] {buttonCost});
            }

            _onConfirm = confirmButtonAction;
            _onClose = closeButtonAction;

            // A missing callback hides its button, but the confirm check hides only the plain
            // ConfirmButton, not the cost button.
            if (_onClose == null)
            {
                CancelButton.gameObject.SetActive(false);
            }

            if (_onConfirm == null)
            {
                ConfirmButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// SetParent keeps the world transform, so local position and scale are reset afterwards to
        /// put the widget exactly at WidgetPosition at unit scale.
        /// </summary>
        public void ReparentWidgetIntoPopup(Transform widget)
        {
            widget.SetParent(WidgetPosition);
            widget.localPosition = Vector3.zero;
            widget.localScale = Vector3.one;
        }
        
        public void OnConfirmClick()
        {
            if (_onConfirm != null)
            {
                _onConfirm();
            }
            Hide();
        }

        /// <summary>
        /// The popup hides here only when a close callback exists, whereas OnConfirmClick hides in
        /// either case.
        /// </summary>
        public void OnCloseClick()
        {
            if (_onClose != null)
            {
                _onClose();
                Hide();
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            Dispose();
        }
    }
}
