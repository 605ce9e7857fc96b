/*
 * Fills a reward tooltip for a regiment as soon as it is built, with no source and with the name,
 * class and description each localized from the regiment's keys.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Rewards
{
    public class RegimentRewardTooltipDisplay
    {
        public RegimentRewardTooltipDisplay (IRegimentPresenter regiment, RewardTooltipWidget tooltip) {
			tooltip.SetSource(null);
			tooltip.RewardNameLabel.text = LocalizationManager.GetLocalizedString (regiment.Name);
			tooltip.RewardTypeLabel.text = LocalizationManager.GetLocalizedString (regiment.ClassName);
			tooltip.RewardDescriptionLabel.text = LocalizationManager.GetLocalizedString (regiment.Description);
		}
	}
}
