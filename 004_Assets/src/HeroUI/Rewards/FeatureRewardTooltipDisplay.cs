/*
 * Fills a reward tooltip for a feature as soon as it is built: no source and an empty type label,
 * then a title and a text localized from keys derived from the feature type.
 */
namespace HeroUI.Rewards
{
    public class FeatureRewardTooltipDisplay
    {
        public FeatureRewardTooltipDisplay (FeatureType featureType, RewardTooltipWidget tooltip) {
			tooltip.SetSource(null);
			tooltip.RewardTypeLabel.text = string.Empty;
			tooltip.RewardNameLabel.text = LocalizationManager.GetLocalizedString (NamingConventions.Localization.FeatureTitle (featureType));
			tooltip.RewardDescriptionLabel.text = LocalizationManager.GetLocalizedString (NamingConventions.Localization.FeatureTooltip (featureType));
		}
	}
}
