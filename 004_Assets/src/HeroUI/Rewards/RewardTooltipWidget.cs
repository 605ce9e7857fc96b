using HeroUI.Widgets;

namespace HeroUI.Rewards
{
    // The tooltip of a reward: its kind, its name and what it does, under the source it comes from.
    public class RewardTooltipWidget : RewardPreviewTooltipWidget
    {
        public UILabel RewardTypeLabel;
        public UILabel RewardNameLabel;
        public UILabel RewardDescriptionLabel;
    }
}
