/*
 * Writes the localized special three-star reward description into a preview tooltip, wrapped in
 * the same fixed-color markup that SimpleTextRewardTooltipDisplay uses.
 */
using UnityEngine;
using HeroUI;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Rewards
{
	public class Special3StarTooltipDisplay
    {   
        private const string DEFAULT_COLOR_HEX = "403934";

        public Special3StarTooltipDisplay(RewardPreviewTooltipWidget tooltip)
        {
            string description = LocalizationManager.GetLocalizedString("special3starReward_description");
            tooltip.SetText(string.Format("[{0}]{1}[-]", DEFAULT_COLOR_HEX, description));
        }
    }
}
