/*
 * Asks the user to confirm spending one resource to get another, then checks whether they can
 * afford it. The constructor stores the two cost presenters and callbacks. When no title or
 * message is given, it uses localized defaults. InitPopup formats both texts with the price and
 * the localized name of the resource. It then nests a cost widget showing the bought resource
 * inside a ReplaceResourcePopupWidget and shows it. Cancel closes and calls the cancel callback.
 * Confirm closes and checks affordability: if the user can pay, the confirm callback runs;
 * otherwise cancel runs and a not-enough-diamonds popup follows.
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
	public class BuyResourcePopup : IPopup
	{
		private PopupWidget _popup;
		private CostWidget _costWidget;
		private IViewPresenter _viewPresenter;
		private System.Action _onConfirmCallback;
		private System.Action _onCancelCallback;
		private ICostPresenter _resourceToBuy;
		private ICostPresenter _resourceCost;
		private string _title;
		private string _message;
		private IPopupFactory _popupFactory;

		public BuyResourcePopup(IUnityResourceInstantiator factory, IViewPresenter viewPresenter, ICostPresenter resourceToBuy, ICostPresenter resourceCost,
			System.Action onConfirmCallback, System.Action onCancelCallback, IPopupFactory popupFactory, string title = null, string message = null)
		{
			_viewPresenter = viewPresenter;
			_popupFactory = popupFactory;
			_popup = factory.GetInstance<ReplaceResourcePopupWidget>();
			_costWidget = factory.GetInstance<CostWidget>();
			_onCancelCallback = onCancelCallback;
			_onConfirmCallback = onConfirmCallback;
			_resourceToBuy = resourceToBuy;
			_resourceCost = resourceCost;
			// Only null falls back to the localized default, so an empty string passed by the
			// caller is kept as it is.
			if(title != null){
				_title = title;
			}
			else{
				_title = LocalizationManager.GetLocalizedString("Spend_Diamonds_Popup_Title");
			}
			if(message != null){
				_message = message;
			}
			else{
				_message = LocalizationManager.GetLocalizedString("Spend_Diamonds_Popup_Description");
			}
			InitPopup();
		}

		private void InitPopup()
		{
			string resourceName = LocalizationManager.GetLocalizedString(_resourceCost.TypeName);
			string confirmButtonText = LocalizationManager.GetLocalizedString("Barracks_UseResource_Confirm");
			string cancelButtonText = LocalizationManager.GetLocalizedString("Barracks_UseResource_Cancel");

			string title = _title; 
			string description = _message;
			// The price amount is the first format argument and the localized resource name is the
			// second. For example, a cost of 50 fills the first slot with 50.
			title = StringUtils.SafeFormat(title,_resourceCost.Amount,resourceName);
			description = StringUtils.SafeFormat(description,_resourceCost.Amount,resourceName);
			// The cost widget displays the resource being bought, while _resourceCost is passed to
			// Show as the price.
			_costWidget.SetMissingCostPresenter(_resourceToBuy);
			_popup.ReparentWidgetIntoPopup (_costWidget.gameObject.transform);
			_popup.Show(title, 
			            description,
			            cancelButtonText, 
			            HandleOnCancelClicked,
			            confirmButtonText,
			            HandleOnConfirmClicked,
			            _resourceCost);
		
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
			// The single cost is wrapped in a one-element sequence for CanAfford. The check runs
			// after Close, so the popup is already gone whichever branch follows.
			bool diamondsCanAfford = _viewPresenter.CanAfford(HeroLinq.Enumerable.Repeat(_resourceCost, 1), true);
			if (diamondsCanAfford == true)
			{
				if (_onConfirmCallback != null)
					_onConfirmCallback();
			}
			else
			{
				// When the user can't afford it, the caller hears a cancel first. Then the
				// not-enough-diamonds popup opens for the same cost, tagged with the source
				// "replace".
				if (_onCancelCallback != null)
					_onCancelCallback();

				_popupFactory.ShowNotEnoughDiamondsPopup(_resourceCost, "replace");
			}
		}

		public bool IsShown
		{
			get { return _popup != null && _popup.gameObject.activeInHierarchy; }
		}

		public void Close()
		{
			_popup.Dispose();
			// Clearing the reference makes IsShown false after Close.
			_popup = null;
		}

		public bool CanCloseWithBackButton
		{
			get { return true; }
		}
	}
}
