/*
 * Fills an army tooltip from a battle briefing regiment presenter: it sets both sprites and
 * localizes the name, class and description keys. Hide disposes the widget.
 */
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class ArmyTooltipWidget : HeroUIWidget, ITooltip
	{
		public UISprite ClassSprite;
		public UISprite BattleTypeSprite;
		public UILabel SpeciesLabel;
		public UILabel RankLabel;
		public UILabel DescriptionLabel;

		public void Show(IUnityResourceInstantiator uiFactory, IBattleBriefingRegimentPresenter regiment, string battleTypeIconName)
		{
			ClassSprite.spriteName = regiment.ClassIcon;
			BattleTypeSprite.spriteName = battleTypeIconName;
			SpeciesLabel.text = LocalizationManager.GetLocalizedString(regiment.Name);
			// With level 4 this reads "<localized class> - <localized Unit_Rank> 4".
			RankLabel.text = string.Format("{0} - {1} {2}",
				LocalizationManager.GetLocalizedString(regiment.ClassName),
				LocalizationManager.GetLocalizedString("Unit_Rank"),
				regiment.Level);
			DescriptionLabel.text = LocalizationManager.GetLocalizedString(regiment.Description);
		}

		public void Hide()
		{
			Dispose();
		}
	}
}
