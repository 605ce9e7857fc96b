/*
 * Offers to finish an item's forging instantly, using a widget and illustration from the factory.
 * The constructor subscribes to the item's fusing events and calls RefreshPopup. RefreshPopup
 * shows the widget with the item name, the formatted message, the remaining time and the
 * instant-finish cost. Each RemainingTimeChanged reruns RefreshPopup, so the cost and time stay
 * current. A finished fuse is handled as a cancel. Close disposes the widget and unsubscribes.
 */
using System;
using Hero.Controllers;
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;

using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI
{
	public class ForgingItemInstantFinishPopup : IPopup, IWaitingTimeObserver, IItemFusingObserver
	{
		private InstaFinishPopupWidget _popup;
		private System.Action _onConfirmCallback;
		private System.Action _onCancelCallback;
		private IItemPresenter _item;
		private FinishUpgradeWidget _illustration;
		private string _message;

		public ForgingItemInstantFinishPopup(IUnityResourceInstantiator factory, IItemPresenter item, string message, System.Action onConfirmCallback, System.Action onCancelCallback)
		{
			_item = item;
			_message = message;
			_popup = factory.GetInstance<InstaFinishPopupWidget>();
			_onCancelCallback = onCancelCallback;
			_onConfirmCallback = onConfirmCallback;
			_illustration = factory.GetInstance<FinishUpgradeWidget>();
			_item.ListenFusing(this);
			RefreshPopup();
		}
	
		private void RefreshPopup()
		{
			// The amount becomes the first format argument of _message and the localized cost type
			// the second; a cost of 30 gives the text "30".
			string amount = _item.CurrentForging.InstantFinishCost.Amount.ToString();
			string amountType = LocalizationManager.GetLocalizedString(_item.CurrentForging.InstantFinishCost.TypeName);
			// Reparenting and Show run again on every refresh, each time with the same
			// illustration.
			_popup.ReparentWidgetIntoPopup (_illustration.gameObject.transform);
			_popup.Show(_item.LocalizedName,
			            LocalizationManager.GetLocalizedStringWithFormat(_message, amount, amountType),
			            CreateDescription(_item.CurrentForging.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds)),
			            string.Empty,
			            HandleOnCancelClicked,
			            LocalizationManager.GetLocalizedString("Forge_Item_InstaFinish_Confirm"),
			            HandleOnConfirmClicked,
			            _item.CurrentForging.InstantFinishCost);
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
			// Close unsubscribes before the callback, so no further refresh reaches the disposed
			// widget while the caller reacts.
			Close();

			// bubble up
			if (_onConfirmCallback != null)
				_onConfirmCallback();
		}

		private string CreateDescription(int remainingSeconds)
		{
			var time = StringUtils.TransformSecondsIntoTimeString(remainingSeconds);
			return LocalizationManager.GetLocalizedStringWithFormat("Popup_InstaFinish_TimeLeft", time);
		}

		public void Close()
		{
			_popup.Dispose();
			_popup = null;
			// Unsubscribing stops RemainingTimeChanged and FusingFinished from reaching this popup
			// after its widget is disposed.
			_item.UnlistenFusing(this);
		}

		public bool IsShown
		{
			get { return _popup != null && _popup.gameObject.activeInHierarchy; }
		}

		public void FusingFinished()
		{
			// Once forging has finished there is nothing left to speed up, so the popup closes and
			// reports a cancel.
			HandleOnCancelClicked();
		}

		public void RemainingTimeChanged()
		{
			RefreshPopup();
		}

		public bool CanCloseWithBackButton
		{
			get { return true; }
		}
	}
}
