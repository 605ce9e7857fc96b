/*
 * Each constructor reduces its reward to a name, a rarity key, a type key and a description, then
 * calls the shared Show, which localizes the rarity and the type and fills the tooltip.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Tooltips
{
	/// <summary>
	/// A liberation reward (an item or a training card) in the battle briefing: its name, rarity and description.
	/// </summary>
	public class LiberationRewardTooltipDisplay
	{
		public LiberationRewardTooltipDisplay(IItemPresenter item, BattleBriefingLiberationTooltip tooltip)
		{
			// The name and description come from the item already localized; the item group is
			// passed as a key because Show localizes it.
			Show(tooltip, item.LocalizedName, item.Rarity, NamingConventions.Localization.ItemGroup(item.ItemGroup), item.LocalizedDescription);
		}

		public LiberationRewardTooltipDisplay(IUpgradePresenter upgrade, BattleBriefingLiberationTooltip tooltip)
		{
			// An upgrade's title and description are localized from keys built on its id; its
			// quality serves as the rarity key, and the type is always the training card key.
			Show(tooltip, LocalizationManager.GetLocalizedString(NamingConventions.Localization.RegimentUpgradeTitle(upgrade.Id)), upgrade.Quality,
				"Rewards_Tooltip_TrainingCard", LocalizationManager.GetLocalizedString(NamingConventions.Localization.RegimentUpgradeDescription(upgrade.Id)));
		}

		/// <summary>
		/// rarity and typeKey must be localization keys, while name and description must be ready
		/// text.
		/// </summary>
		private static void Show(BattleBriefingLiberationTooltip tooltip, string name, string rarity, string typeKey, string description)
		{
			string rarityName = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(rarity));
			tooltip.SetText(name);
			tooltip.subtitleLabel.text = LocalizationManager.GetLocalizedStringWithFormat("Rewards_Tooltip_Rarity_Item_Subtitle", rarityName, LocalizationManager.GetLocalizedString(typeKey));
			tooltip.descriptionLabel.text = description;
		}
	}
}
