/*
 * Fills a reward tooltip for a consumable: its source category, name and description, and a
 * subtitle built from the localized rarity and the generic consumable label.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Rewards
{
    public static class ConsumableTooltipDisplay
    {
        public static void Show(IConsumablePresenter consumable, RewardTooltipWidget tooltip, string category)
        {
            tooltip.SetSource(category);
            string rarity = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(consumable.Rarity));
            string itemName = LocalizationManager.GetLocalizedString("Rewards_Tooltip_Consumable");

            tooltip.RewardNameLabel.text = consumable.LocalizedName;
            // The subtitle format receives the rarity first and the item label second.
            tooltip.RewardTypeLabel.text = LocalizationManager.GetLocalizedStringWithFormat("Rewards_Tooltip_Rarity_Item_Subtitle", rarity, itemName);
            tooltip.RewardDescriptionLabel.text = consumable.LocalizedDescription;
        }
    }
}
