/*
 * Shows how much of a resource a reward gives: the preview description key derived from the
 * resource type is formatted with the amount and passed to the simple-text base.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using HeroUI.Widgets;

namespace HeroUI.Rewards
{
    public class ResourceRewardPreviewTooltipDisplay : SimpleTextRewardTooltipDisplay
    {
        public ResourceRewardPreviewTooltipDisplay(IResourcePresenter resource, RewardPreviewTooltipWidget tooltip, string category)
            : base(LocalizationManager.GetLocalizedStringWithFormat(NamingConventions.Localization.ResourceRewardPreviewTooltipDescription(resource.Type), resource.Amount), tooltip, category)
        {
        }
    }
}
