/*
 * Shows the language settings view, creating it from its prefab the first time and only
 * reactivating it after that. Closing deactivates the view rather than destroying it. Each show
 * passes the services, every language code and OnClose to the view.
 */
using UnityEngine;

namespace HeroUI.Settings.Screens
{
    // The settings panel opened from the navigation bar: the languages the game can switch to.
    public class SettingsScreen
    {
        private LanguageSettingsView _view;

        public void Show(ScreenServices screenServices)
        {
            if (_view == null)
            {
                var prefab = ResourcesManager.Instance.Load(LoadingConstants.UI_SETTING_SCREEN) as GameObject;
                _view = UiUtils.DuplicateIntoUIRoot<LanguageSettingsView>(prefab.GetComponent<LanguageSettingsView>());
            }
            _view.gameObject.SetActive(true);
            _view.Show(screenServices, LocalizationManager.AllLanguageCodes, OnClose);
        }

        public bool IsShown()
        {
            return _view != null && _view.gameObject.activeInHierarchy;
        }

        public void OnClose()
        {
            _view.gameObject.SetActive(false);
        }
    }
}
