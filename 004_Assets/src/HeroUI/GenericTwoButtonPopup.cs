/*
 * A general two-button popup that forwards the user's choice to callbacks. The public constructor
 * creates a SwitchToNewUserPopupWidget and passes it to the protected constructor, which lets
 * subclasses supply any PopupWidget. The protected constructor shows the widget at once with the
 * given texts and both handlers. Each button closes the popup and then calls its callback.
 */
using Hero.Controllers;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using System;
using UnityEngine;

namespace HeroUI
{
	public class GenericTwoButtonPopup : IPopup
	{
		private PopupWidget _popup;
		private System.Action _onConfirmCallback;
		private System.Action _onCancelCallback;
		private IPopupFactory _popupFactory;

		public GenericTwoButtonPopup(IUnityResourceInstantiator factory, System.Action onConfirmCallback, System.Action onCancelCallback, IPopupFactory popupFactory,
			string title = null, string message = null, string okButton = null, string cancelButton = null)
			: this(factory.GetInstance<SwitchToNewUserPopupWidget>(), onConfirmCallback, onCancelCallback, popupFactory, title, message, okButton, cancelButton)
		{
		}

		protected GenericTwoButtonPopup(PopupWidget popup, System.Action onConfirmCallback, System.Action onCancelCallback, IPopupFactory popupFactory,
			string title, string message, string okButton, string cancelButton)
		{
			_popup = popup;
			_onCancelCallback = onCancelCallback;
			_onConfirmCallback = onConfirmCallback;
			_popupFactory = popupFactory;
			_popup.Show(title, 
						message, 
						cancelButton, 
						HandleOnCancelClicked,
						okButton, 
						HandleOnConfirmClicked, 
						null);
		}

		private void HandleOnCancelClicked()
		{
			Close();
			// bubble up
			if (_onCancelCallback != null)
				_onCancelCallback();
		}

		private void HandleOnConfirmClicked()
		{
			Close();
			// bubble up
			if (_onConfirmCallback != null)
				_onConfirmCallback();
		}

		public void Close()
		{
			// The reference is kept after Dispose, so IsShown then depends only on whether the
			// widget's GameObject is still active.
			_popup.Dispose();
		}

		public bool IsShown
		{
			get { return _popup != null && _popup.gameObject.activeInHierarchy; }
		}

		public bool CanCloseWithBackButton
		{
			get { return true; }
		}
	}
}
