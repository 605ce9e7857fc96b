/*
 * A generic confirm and cancel popup. Show sets the optional title, description and confirm label,
 * then enables the plain confirm button or the cost button depending on whether a cost is given.
 * It stores both actions and hides the cancel or plain confirm button when its action is null. The
 * click handlers run the stored action and then hide and dispose the widget. Other code can place
 * extra content at WidgetPosition.
 */
using System;
using HeroUI.Presenter.Objects;
using HeroLinq;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class ReplaceTargetPopupWidget : UIWidget<PopupWidget>
	{
		public UILabel Title;
		public UILabel Description;
		public UILabel ConfirmButtonLabel;
		public Transform WidgetPosition;

		public UIButton ConfirmButton;
		public ButtonWithCostWidget ConfirmCostButton;
		public UIButton CancelButton;

		private Action _onConfirm;
		private Action _onClose;

		public void Show(string title, string description, string closeButtonText, Action closeButtonAction, string confirmButtonText, Action confirmButtonAction, ICostPresenter buttonCost = null)
		{
            if (Title != null)
            {
                Title.text = title;
            }

            if (Description != null)
            {
                 Description.text = description;
            }

            #region Set and enable/disable confirm button
            if (ConfirmButtonLabel != null)
            {
                ConfirmButtonLabel.text = confirmButtonText;
            }            

            // Exactly one of the two confirm buttons is active: the cost button when buttonCost is
            // non-null, the plain one otherwise.
            ConfirmButton.gameObject.SetActive(buttonCost == null);
            ConfirmCostButton.gameObject.SetActive(buttonCost != null);

            if (buttonCost != null)
            {
                ConfirmCostButton.Label.text = confirmButtonText;
                // The single cost is wrapped in a one-element sequence, the form SetCostPresenter
                // takes.
                ConfirmCostButton.SetCostPresenter(Enumerable.Repeat(buttonCost, 1));
            }
            #endregion
            
            _onConfirm = confirmButtonAction;
            _onClose = closeButtonAction;

            if (_onClose == null)
            {
                CancelButton.gameObject.SetActive(false);
            }

            // Only the plain button is hidden here, so when a cost is given the cost button stays
            // active even with no confirm action.
            if (_onConfirm == null)
            {
                ConfirmButton.gameObject.SetActive(false);
            }
		}

        /// <summary>
        /// Resetting local position to zero and scale to one makes the widget sit exactly at
        /// WidgetPosition, whatever its previous transform was.
        /// </summary>
        public void ReparentWidgetIntoPopup(Transform widget)
        {
            widget.SetParent(WidgetPosition);
            widget.localPosition = Vector3.zero;
            widget.localScale = Vector3.one;
        }

		/// <summary>
		/// Confirm always hides and disposes the widget, even when no confirm action was set.
		/// </summary>
		public void OnConfirmClick()
		{
			if (_onConfirm != null)
			{
				_onConfirm();
			}
			Hide();
		}

		/// <summary>
		/// Close hides the widget only when a close action exists. Without one the click does
		/// nothing, and the cancel button is already hidden in that case.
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
