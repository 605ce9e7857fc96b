/*
 * Fills the preview tooltip as soon as it is built: it localizes the resource's type name and the
 * description key derived from its type, then sets the category as the source.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Rewards
{
	/// <summary>
	/// A battle briefing's bonus reward: the resource's name and its description.
	/// </summary>
	public class BattleBriefingBonusRewardTooltipDisplay
    {
        private const string DEFAULT_COLOR_HEX = "403934";

        public BattleBriefingBonusRewardTooltipDisplay(IResourcePresenter resource, RewardPreviewTooltipWidget tooltip, string category)
        {
            string name = LocalizationManager.GetLocalizedString(resource.TypeName);
            string description = LocalizationManager.GetLocalizedString(NamingConventions.Localization.ResourceRewardTooltipDescription(resource.Type));
            // This is NGUI color markup: [RRGGBB] colors both lines and [-] ends it, so a name
            // Gold with description X gives "[403934]Gold\nX[-]".
            tooltip.SetText(string.Format("[{0}]{1}\n{2}[-]", DEFAULT_COLOR_HEX, name, description));
			tooltip.SetSource(category);
        }
    }
}
