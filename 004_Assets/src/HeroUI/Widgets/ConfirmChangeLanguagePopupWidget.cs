/*
 * Popup that asks the player to confirm switching to a given language, with its title and button
 * texts localized from keys built from that language code. Show stores the code and the confirm
 * callback; confirming runs the callback and records a tracking event, while cancelling or the
 * back button closes the popup.
 */
using System;
using UnityEngine;
using HeroUI.Widgets;
using System.Collections.Generic;
using Alsanor.Tracking;

namespace HeroUI.Widgets
{
	public class ConfirmChangeLanguagePopupWidget : HeroUIWidget, IPopup
	{
		public UILabel TitleLabel;
		public UILabel DescriptionLabel;
		public UILabel ConfirmButtonLabel;
		public UILabel CancelButtonLabel;
		private string _languageCode;
		private Action _onSuccess;
		
		public void Close()
		{
			Dispose();
		}
		
		public bool IsShown
		{
			get
			{
				// Counts as shown only while its GameObject exists and is active in the whole
				// hierarchy, not just locally.
				return this.gameObject != null && this.gameObject.activeInHierarchy == true;
			}
		}
		
		public bool CanCloseWithBackButton
		{
			get
			{
				return true;
			}
		}

		public void HandleOnConfirmClicked()
		{
			// Tracking is sent only when a callback was given, and only after it has run.
			if(_onSuccess != null)
			{
				_onSuccess();

				Tracking.Track("event", new Dictionary<string, object>() { {"stype1", "SwitchLanguage"}, { "stype2", _languageCode}});
			}
		}
		
		public void HandleOnCancelClicked()
		{
			Close();
		}
		
		public void Show(string languageCode, Action onSuccess)
		{
			_onSuccess = onSuccess;
			_languageCode = languageCode;
			TitleLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.LanguageName(languageCode));
			DescriptionLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.ConfirmChangeLanguagePopupDescription(languageCode));
			ConfirmButtonLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.ConfirmChangeLanguagePopupConfirmButton(languageCode));
			CancelButtonLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.ConfirmChangeLanguagePopupCancelButton(languageCode));
		}
	}
}
