/*
 * Button that shows a language's localized name and passes its language code to a callback when
 * clicked.
 */
using System;

namespace HeroUI.Widgets
{
    public class LanguageButtonWidget : HeroUIWidget
    {
        public UILabel Label;

        private string _languageCode;
        private Action<string> _onClickCallback;

        public void Init(string languageCode, Action<string> onClickCallback)
        {
            _languageCode = languageCode;
            _onClickCallback = onClickCallback;
            Label.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.LanguageName(languageCode));
        }

        public void HandleOnClick()
        {
            // With no callback given to Init, a click does nothing.
            if(_onClickCallback != null)
            {
                _onClickCallback(_languageCode);
            }
            
        }
    }
}
