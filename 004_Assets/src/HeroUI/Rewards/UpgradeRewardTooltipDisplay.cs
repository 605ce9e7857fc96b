/*
 * Fills a reward tooltip for a regiment upgrade. The name and description come from localization
 * keys derived from the upgrade id. The subtitle passes the localized rarity name and the
 * localized training card label into one format key.
 */
using UnityEngine;
using HeroUI;
using HeroUI.Presenter.Objects;

namespace HeroUI.Rewards
{
    public class UpgradeRewardTooltipDisplay
    {
        public UpgradeRewardTooltipDisplay (IUpgradePresenter upgrade, RewardTooltipWidget tooltip, string category) {

			tooltip.SetSource(category);
			// Name
			string qualityName = LocalizationManager.GetLocalizedString (NamingConventions.Localization.Rarity(upgrade.Quality));
			string trainingCardName = LocalizationManager.GetLocalizedString ("Rewards_Tooltip_TrainingCard");

			tooltip.RewardNameLabel.text = LocalizationManager.GetLocalizedString (NamingConventions.Localization.RegimentUpgradeTitle (upgrade.Id));
			tooltip.RewardTypeLabel.text = LocalizationManager.GetLocalizedStringWithFormat ("Rewards_Tooltip_Rarity_Item_Subtitle", qualityName, trainingCardName);
			tooltip.RewardDescriptionLabel.text = LocalizationManager.GetLocalizedString (NamingConventions.Localization.RegimentUpgradeDescription (upgrade.Id));
		}
	}
}
