/*
 * Offers to finish a province exploration instantly for a cost, and keeps the offer up to date
 * while it is open. The constructor registers as an observer of the province's unlocking. It gets
 * an insta-finish widget from the popup factory, nests the explore illustration, and shows the
 * title, description, remaining time and instant-finish cost. While the popup is open,
 * RemainingTimeChanged refreshes the cost and time. A finished unlock or discovery closes the
 * popup through the widget's close action. Both buttons unhook the observer and drop the
 * references before calling the caller's callback.
 */
using System;
using Hero.Controllers;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI
{
	public class ExploreProvinceInstaFinishPopup : IPopup, IWaitingTimeObserver, IProvinceUnlockingObserver
	{
		private IProvincePresenter province;
		private InstaFinishPopupWidget popup;
		private Action onConfirmCallback;
		private Action onCancelCallback;
		private FinishExploreWidget _illustration;

		public ExploreProvinceInstaFinishPopup(IUnityResourceInstantiator factory, IPopupFactory popupFactory, IProvincePresenter province, INetworkStatusPresenter networkStatus, Action onConfirmCallback, Action onCancelCallback)
		{
			_illustration = factory.GetInstance<FinishExploreWidget>();
			this.province = province;
			this.onCancelCallback = onCancelCallback;
			this.onConfirmCallback = onConfirmCallback;
			// UnhookAndCleanup removes this registration on either button.
			this.province.ListenUnlocking(this);
			popup = popupFactory.ShowInstaFinishPopup();
			popup.ReparentWidgetIntoPopup(_illustration.gameObject.transform);
			popup.Init(networkStatus);
			popup.Show(
				LocalizationManager.GetLocalizedString(NamingConventions.Localization.ProvinceTitle(province.Id)),
			    LocalizationManager.GetLocalizedString("WorldMap_ProvinceExploration_InstaFinish_Description"),
				CreateDescription(province.CurrentUnlocking.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds)),
				string.Empty,
			    HandleOnCancel,
			    LocalizationManager.GetLocalizedString("WorldMap_ProvinceExploration_InstaFinish_Button"),
			    HandleOnConfirm,
			    province.CurrentUnlocking.InstantFinishCost);
		}

		void HandleOnCancel()
		{
			UnhookAndCleanup();
			// Neither callback is null-checked, so the constructor needs both to be non-null.
			onCancelCallback();
		}

		void HandleOnConfirm()
		{
			UnhookAndCleanup();
			onConfirmCallback();
		}

		private void UnhookAndCleanup()
		{
			province.UnlistenUnlocking(this);
			province = null;
			// With popup cleared, IsShown is false and Close does nothing from then on.
			popup = null;
		}

		private string CreateDescription(int remainingSeconds)
		{
			var time = StringUtils.TransformSecondsIntoTimeString(remainingSeconds);
			return LocalizationManager.GetLocalizedStringWithFormat("Popup_InstaFinish_TimeLeft", time);
		}

		public void FinishedUnlock()
		{
			// Finishing closes the popup through the widget's own close action rather than by
			// calling HandleOnCancel directly.
			this.popup.OnCloseClick();
		}

		public void FinishedDiscovery()
		{
			this.popup.OnCloseClick();
		}

		public void RemainingTimeChanged()
		{
			// The cost and the time text are both re-read from the province's current unlocking on
			// each change.
			var newTime = province.CurrentUnlocking;
			popup.UpdateCost(newTime.InstantFinishCost);
			popup.UpdateRemainingTime(CreateDescription(newTime.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds)));
		}

		public void Close()
		{
			// The guard makes Close a no-op after cleanup, when popup is null.
			if (IsShown)
				popup.OnCloseClick();
		}

		public bool IsShown
		{
			get { return popup != null && popup.gameObject.activeInHierarchy; }
		}

		public bool CanCloseWithBackButton
		{
			get { return true; }
		}
	}
}
