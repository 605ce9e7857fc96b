/*
 * Tells the user they lack enough diamonds for a cost and offers a way on. The constructor
 * instantiates a NotEnoughDiamondsPopupWidget and stores the cost, texts, callbacks and source.
 * InitPopup formats the title and message with the cost amount and the localized currency name. It
 * then shows the widget with the caller's confirm text and a localized cancel text. Each button
 * closes the popup before calling its callback.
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
	public class NotEnoughDiamondsPopup : IPopup
	{
		private PopupWidget _popup;
		private System.Action _onConfirmCallback;
		private System.Action _onCancelCallback;
		private ICostPresenter _resourceCost;
		private string _title;
		private string _message;
		private string _source; //diamond purchase source
		private string _confirmButtonText;
		private IPopupFactory _popupFactory;

		public NotEnoughDiamondsPopup(IUnityResourceInstantiator factory, ICostPresenter diamondsCost,
			System.Action onConfirmCallback, System.Action onCancelCallback, IPopupFactory popupFactory,
			string title, string message, string confirmButtonText, string source = "")
		{
			_popup = factory.GetInstance<NotEnoughDiamondsPopupWidget>();
			_onCancelCallback = onCancelCallback;
			_onConfirmCallback = onConfirmCallback;
			_resourceCost = diamondsCost;
			_title = title;
			_message = message;
			_confirmButtonText = confirmButtonText;
			_popupFactory = popupFactory;
			_source = source;
			InitPopup();
		}

		private void InitPopup()
		{
			string diamondsName = LocalizationManager.GetLocalizedString(_resourceCost.TypeName);
			string confirmButtonText = _confirmButtonText;
			string cancelButtonText = LocalizationManager.GetLocalizedString("Diamonds_Popup_Shop_Cancel");

			string title = _title;
			string message = _message;
			// The amount is the first format argument and the localized currency name the second,
			// the same order BuyResourcePopup uses.
			title = StringUtils.SafeFormat(title, _resourceCost.Amount, diamondsName);
			message = StringUtils.SafeFormat(message, _resourceCost.Amount, diamondsName);

			// This Show overload takes no cost argument, unlike the insta-finish and resource
			// popups.
			_popup.Show(title, 
			            message,
			            cancelButtonText, 
			            HandleOnCancelClicked,
			            confirmButtonText,
			            HandleOnConfirmClicked);
		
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

			// Confirm does not recheck any balance here; what happens next is left to the
			// callback.
			if (_onConfirmCallback != null)
				_onConfirmCallback();
		}

		public void Close()
		{
			// After the first Close, _popup is null, so further Close calls do nothing.
			if (_popup != null)
			{
				_popup.Dispose();
				_popup = null;
			}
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
