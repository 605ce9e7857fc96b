/*
 * Fills the rank part of a regiment tooltip: the localized name and class, the current rank, and
 * two sections shown only when they apply.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Rewards
{
    public class RegimentRankTooltipDisplay
    {
        public RegimentRankTooltipDisplay(IRegimentPresenter regiment, bool isRankUp, RegimentTooltipWidget tooltip)
        {
            var config = tooltip.GetRankConfig();

            config.TitleLabel.text = LocalizationManager.GetLocalizedString(regiment.Name);
            config.SubtitleLabel.text = LocalizationManager.GetLocalizedString(regiment.ClassName);
            config.CurrentRankLabel.text = regiment.RankName;

            // After a rank-up, this section shows the current rank name as the rank just reached;
            // otherwise the section is hidden and its label is left as it was.
            config.RankUpContainer.SetActive(isRankUp);
            if (isRankUp)
            {
                config.RankUpLabel.text = regiment.RankName;
            }

            config.NextRankContainer.SetActive(regiment.HasNextRank);
            // The next rank is named from level + 1, so level 3 shows level 4's rank next to the
            // XP progress text.
            if (regiment.HasNextRank)
            {
                config.NextRankLabel.text = regiment.LocalizedRankNameForLevel(regiment.Level + 1);
                config.NextRankXpLabel.text = regiment.XPProgressString;
            }
        }
    }
}
