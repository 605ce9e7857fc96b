/*
 * Fills an item tooltip as soon as it is built: the category as source, the name as title, a
 * subtitle made of the localized rarity and item group, then the item's affected stats.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Rewards
{
    public class ItemRewardTooltipDisplay
    {
        public ItemRewardTooltipDisplay (IItemPresenter item, ItemTooltipWidget tooltip, string category) {
			tooltip.SetSource(category);
			// Both names are localized from keys derived from the item, then formatted into the
			// shared subtitle.
			string qualityName = LocalizationManager.GetLocalizedString (NamingConventions.Localization.Rarity(item.Rarity));
			string groupName = LocalizationManager.GetLocalizedString (NamingConventions.Localization.ItemGroup(item.ItemGroup));

			tooltip.TitleLabel.text = item.LocalizedName;
			tooltip.SubtitleLabel.text = LocalizationManager.GetLocalizedStringWithFormat ("Rewards_Tooltip_Rarity_Item_Subtitle", qualityName, groupName);
			tooltip.Show(item.AffectedStats);
		}
	}
}
