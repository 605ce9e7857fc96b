/*
 * Shows the localized unit class name and class icon taken from a decimate presenter.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
    public class DecimateTargetDescriptionWidget : HeroUIWidget
    {
        public UISprite ClassSprite;
        public UILabel ClassLabel;

        public void Show(IDecimatePresenter decimatePresenter)
        {
			// The unit type is turned into a localization key before lookup.
			var localizedClass = LocalizationManager.GetLocalizedString(NamingConventions.Localization.UnitType(decimatePresenter.UnitType));
            ClassLabel.text = localizedClass;

            ClassSprite.spriteName = decimatePresenter.IconName;
        }
    }
}
