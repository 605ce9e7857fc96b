/*
 * A screen-view popup that offers to buy an expedition slot. Setup is the entry point: it stores
 * the slot presenter, fills the localized labels, binds the slot cost and confirm handler to the
 * button, and shows the view. Confirming calls OnConfirm and then hides the view. Close hides the
 * view and then calls OnCancel. OnHide raises OnHidden, deactivates and destroys the GameObject,
 * and stops listening to network status.
 */
using System;
using Hero.Controllers;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Lambda;

namespace HeroUI
{
	/// <summary>
	/// Slot popup.
	/// </summary>
	public class BuySlotPopup : BaseScreenView, IPopup
	{
		public ButtonWithCostWidget ConfirmButton;
		public NetworkOperationUIButton NetworkConfirmButton;
		public UILabel Title;
		public UILabel Description;

		private IExpeditionSlotPresenter slot;
		private ExpeditionSlotWidget slotWidget;

		public Action OnHidden { get; set; }

		public Action OnConfirm { get; set; }

		public Action OnCancel { get; set; }

		/// <summary>
		/// The main function to setup the slot. This will be a typical entry point the presenter will call after instantiating this specific popup.
		/// </summary>
		public void Setup(IExpeditionSlotPresenter slot)
		{
			// The slot has to be stored before SetupButton runs, because that method reads
			// slot.Cost.
			this.slot = slot;
			SetupLabels();
			SetupButton();
			Show();
		}

		private void SetupLabels()
		{
			Title.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.BuySlotPopupTitle);
			Description.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.BuySlotPopupDescription);
			ConfirmButton.Label.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.BuySlotPopupButton);
		}

		private void SetupButton()
		{
			ConfirmButton.SetCostPresenter(slot.Cost);
			// OnConfirm runs before the hide, so the callback runs while the view is still up.
			ConfirmButton.Button.onClick.Add(new EventDelegate(() => {
				if (OnConfirm != null)
					OnConfirm();
				base.Hide();
			}));

			// NetworkConfirmButton is optional; both the listen call here and the unlisten in
			// OnHide check it for null.
			if(NetworkConfirmButton != null)
				NetworkConfirmButton.ListenOnNetworkStatus(Services.NetworkStatus);
		}

		protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
			if (OnHidden != null)
				OnHidden();

			// The view destroys its own GameObject when hidden, so each instance shows once.
			this.gameObject.SetActive(false);
			GameObject.Destroy(this.gameObject);

			if(NetworkConfirmButton != null)
				NetworkConfirmButton.UnlistenNetworkStatus();
		}

		public void HandleCancel()
		{
			if (OnCancel != null)
				OnCancel();
		}

		public void Close()
		{
			// The confirm path never reaches OnCancel; only Close or a direct HandleCancel call
			// raises it.
			base.Hide();
			HandleCancel();
		}

		public bool IsShown
		{
			// Unity's overloaded equality makes this != null false after the GameObject is
			// destroyed, so IsShown reports false once OnHide has run.
			get { return this != null && gameObject.activeInHierarchy && IsActive; }
		}

		public bool CanCloseWithBackButton
		{
			get { return true; }
		}
	}
}
