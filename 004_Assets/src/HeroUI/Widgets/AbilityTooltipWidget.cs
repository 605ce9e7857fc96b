/*
 * A tooltip that fills two labels with an ability's localized name and description, and disposes
 * itself when hidden.
 */
namespace HeroUI.Widgets 
{
	public class AbilityTooltipWidget : HeroUIWidget, HeroUI.Tooltips.ITooltip
	{
		public UILabel _NameLabel;
		public UILabel _DescriptionLabel;
		
		public void Show(HeroUI.Presenter.Objects.IAbilityPresenter ability)
		{
			_NameLabel.text = LocalizationManager.GetLocalizedString(ability.Name);
			_DescriptionLabel.text = LocalizationManager.GetLocalizedString(ability.Description);
		}

		public void Hide()
		{
			Dispose();
		}

	}
}
