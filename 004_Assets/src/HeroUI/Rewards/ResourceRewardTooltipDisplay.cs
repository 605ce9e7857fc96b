/*
 * Fills a reward tooltip's source, type, name and description labels for one resource. Quick
 * repeated gold taps swap the description for an easter-egg text. The tap count and timestamp are
 * static, so all instances and all resource types share one counter.
 */
using System;
using UnityEngine;
using HeroUI;
using HeroUI.Presenter.Objects;

namespace HeroUI.Rewards
{
    public class ResourceRewardTooltipDisplay
    {
        private const int GOLD_TOOLTIP_EASTEREGG_TIMEOUT = 5;
        private const int GOLD_TOOLTIP_EASTEREGG_TAPS_NEEDED = 5;

        /// <summary>
        /// Unix seconds of the last tooltip for any resource, not only gold. It starts at 0, so the
        /// first call resets the count.
        /// </summary>
        private static int _lastTimeGoldTooltipTapped;
        private static int _goldTooltipTappedAmount;

        public ResourceRewardTooltipDisplay (IResourcePresenter resource, RewardTooltipWidget tooltip, string category) {
			tooltip.SetSource(category);

			//name
			if (resource.Type == "rankingPoints") {
				tooltip.RewardTypeLabel.text = string.Empty;
			} else {
				tooltip.RewardTypeLabel.text = LocalizationManager.GetLocalizedString ("Rewards_Tooltip_Resource");
			}

			tooltip.RewardNameLabel.text = LocalizationManager.GetLocalizedString (resource.TypeName);


			//handel gold easter egg
			if (resource.Type == "gold" && HeroTime.UtcNowUnix - _lastTimeGoldTooltipTapped <= GOLD_TOOLTIP_EASTEREGG_TIMEOUT) {
				_goldTooltipTappedAmount++;
			} else {
				_goldTooltipTappedAmount = 0;
			}

			_lastTimeGoldTooltipTapped = HeroTime.UtcNowUnix;

			// The early return replaces only the description; the type and name labels are already
			// set.
			if (_goldTooltipTappedAmount >= GOLD_TOOLTIP_EASTEREGG_TAPS_NEEDED) {
				tooltip.RewardDescriptionLabel.text = LocalizationManager.GetLocalizedString ("Rewards_Tooltip_EasterEggResource");
				return;
			}

			//description
			tooltip.RewardDescriptionLabel.text = LocalizationManager.GetLocalizedString (NamingConventions.Localization.ResourceRewardTooltipDescription (resource.Type));
		}
    }
}
