/*
 * Settings panel that lists one button per language code and sends a button press to a
 * confirmation popup that switches the locale and reloads the world map. Show rebuilds the button
 * list on every call, disposing the previous buttons first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HeroUI;
using HeroUI.Widgets;
using Alsanor.Tracking;

public class LanguageSettingsView : MonoBehaviour
{
	public UIGrid ButtonGrid;
	private Action _onClose;
	private ScreenServices _screenServices;
	private List<HeroUIWidget> _languageButtons = new List<HeroUIWidget>();
	
	public void Show(ScreenServices screenServices, List<string> languageCodes, Action onClose)
	{
		_onClose = onClose;
		_screenServices = screenServices;
		// Without this clearing, repeated Show calls would stack duplicate buttons in the grid.
		ClearLanguageButtons();
		for (int i = 0; i < languageCodes.Count; ++i)
		{
			string code = languageCodes[i];
			LanguageButtonWidget button = _screenServices.UiFactory.CreateInstanceFromPath<LanguageButtonWidget>(
				LoadingConstants.LANGUAGE_BUTTON_WIDGET, 
			    ButtonGrid.transform);
			button.Init(code, HandleOnLanguageButtonClicked);
			_languageButtons.Add(button);
		}
		// Lays out the new buttons once all of them exist.
		ButtonGrid.Reposition();
	}
	
	private void ClearLanguageButtons()
	{
		for (int i = 0; i < _languageButtons.Count; ++i)
		{
			HeroUIWidget button = _languageButtons[i];
			button.Dispose();
		}
		_languageButtons.Clear();
	}
	
	private void HandleOnLanguageButtonClicked(string languageCode)
	{
		// The locale switch only happens from the popup's confirm callback.
		_screenServices.PopupFactory.ShowConfirmLanguagePopup(languageCode, () => 
		{
			LocalizationManager.SwitchLocaleAndReloadWorldMap(languageCode);
		});
	}
	
	public void HandleOnCreditsClicked()
	{
		_screenServices.PopupFactory.ShowCredits();
	}
	
	public void HandleOnCloseClicked()
	{
		if(_onClose != null)
			_onClose();
	}
}
