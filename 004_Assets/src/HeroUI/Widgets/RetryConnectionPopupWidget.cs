/*
 * Shows a network-failure popup in two forms. The retryable Show uses stored confirm and close
 * actions, optionally shows a cost button, and hides the second button. The non-retryable Show
 * attaches callbacks straight to the two buttons' onClick lists. Both record a breadcrumb and
 * relayout the button grid after toggling buttons. SetUUIDs writes a compact identifier line for
 * support. As an IPopup, Close routes to Hide, which deactivates and disposes the widget.
 */
using System;
using System.Linq;
using UnityEngine;
using HeroUI.Presenter.Objects;

using Alsanor.DeviceInfo;

namespace HeroUI.Widgets
{
	public class RetryConnectionPopupWidget : UIWidget<PopupWidget>, IPopup
	{
		public UILabel Title;
		public UILabel Description;
		public UILabel Button1Label;
        public UILabel Button2Label; 
		public UILabel UUIDLabel;
		public UIGrid ButtonGrid;
		public Transform WidgetPosition;

		public UIButton Button1;
		public UIButton Button2;
		public ButtonWithCostWidget ConfirmCostButton;        
		public UIButton CancelButton;

		private Action _onConfirm;
		private Action _onClose;

        public void Show(string title, string description, string closeButtonText, Action closeButtonAction, string confirmButtonText, Action confirmButtonAction, ICostPresenter buttonCost = null)
		{
			DebugLog.AddBreadcrumb("Showing a retryable network operation failure popup");

			if (Title != null)
			{
				Title.text = title;
			}

			if (Description != null)
			{
				Description.text = description;
			}

			if (Button1Label != null)
			{
				Button1Label.text = confirmButtonText;
			}

			// With a cost, Button1 is swapped for the cost button. Without one, the cost button's
			// active state is left as it was.
			if (buttonCost != null)
            {
				ConfirmCostButton.Label.text = confirmButtonText;
				Button1.gameObject.SetActive(false);
				ConfirmCostButton.gameObject.SetActive(true);
    			ConfirmCostButton.SetCostPresenter(HeroLinq.Enumerable.Repeat(buttonCost, 1));
            }            

			_onConfirm = confirmButtonAction;
			_onClose = closeButtonAction;

			if (_onClose == null)
			{
                CancelButton.gameObject.SetActive(false);
			}

			// A missing confirm action hides Button1. The cost button, if active, stays active.
			if (_onConfirm == null)
			{
				Button1.gameObject.SetActive(false);
			}

			Button2.gameObject.SetActive(false);
			// The grid is repositioned after all buttons are toggled so the layout reflects the
			// final set of buttons.
			ButtonGrid.Reposition();
		}

		/// <summary>
		/// Here the callbacks are added to the buttons' onClick lists with EventDelegate.Add
		/// instead of being stored, and _onConfirm is left untouched. Each button is active only
		/// when its callback is non-null.
		/// </summary>
		public void Show(string title, string description, string leftButtonText, string rightButtonText, EventDelegate.Callback leftButtonAction, EventDelegate.Callback rightButtonAction, Action closeAction)
		{
			DebugLog.AddBreadcrumb("Showing a not retryable network operation failure popup");

			Title.text = title;
			Description.text = description;
            Button1Label.text = leftButtonText;
            Button2Label.text = rightButtonText;    

			if(leftButtonAction != null)
            {
				EventDelegate.Add(Button1.onClick, leftButtonAction);
            }

			if(rightButtonAction != null)
            {
				EventDelegate.Add(Button2.onClick, rightButtonAction);
            }

			// The close action is only stored, and it runs through OnCloseClick.
			_onClose = closeAction;

			Button1.gameObject.SetActive(leftButtonAction != null);
			Button2.gameObject.SetActive(rightButtonAction != null);
			ConfirmCostButton.gameObject.SetActive(false);
            ButtonGrid.Reposition();
        }

        public void SetUUIDs(string trackingUID, string exceptionUUID)
        {
            // Keeps the last five characters of the tracking id. For example, "abcdef123" gives
            // "ef123". An id shorter than five characters makes Substring throw
            // ArgumentOutOfRangeException.
            string trackingId = trackingUID.Substring(trackingUID.Length - 5, 5);

            // set the userId
            string userId = "00000";
            // Without a stored identity the user part stays "00000".
            if (IdentityPreferences.HasIdentity("userId", false))
            {               
                userId = IdentityPreferences.GetIdentity("userId");
            }

            if (UUIDLabel != null)
            {
                var strBundle = "";
                // The tracking suffix is prepended only in non-release builds, giving for example
                // "D:ef123|U:<user>|B:<build>". The exception id, when present, is inserted as
                // "|E:<id>" between the user and build parts.
                if (!MetaData.IsReleaseOrGpsBuild()) {
                    strBundle = string.Format("D:{0}|", trackingId);
                }

                if (string.IsNullOrEmpty(exceptionUUID))
                {
                    strBundle += string.Format("U:{0}|B:{1}", userId, Bundle.build);
                }
                else
                {
                    strBundle += string.Format("U:{0}|E:{1}|B:{2}", userId, exceptionUUID, Bundle.build);
                }
                UUIDLabel.text = strBundle;
            }
        }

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
		/// Close hides the widget only when a close action was given. Otherwise the click has no
		/// effect.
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

        /// <summary>
        /// Lets the popup system close this widget like any other IPopup.
        /// </summary>
        public void Close()
        {
            this.Hide();
        }

        /// <summary>
        /// The this != null check uses Unity's overloaded equality, which reports false once the
        /// object has been destroyed.
        /// </summary>
        public bool IsShown { get { return this != null && gameObject != null && gameObject.activeInHierarchy; } }

        public bool CanCloseWithBackButton  { get { return true; } }
    }
}
