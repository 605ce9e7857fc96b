/*
 * Builds the text of a preview tooltip that lists the rarities an item or upgrade reward can have,
 * and passes it to the simple-text base along with the tooltip and category.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using HeroUI.Widgets;

namespace HeroUI.Rewards
{
    public class ItemOrUpgradePreviewTooltipDisplay : SimpleTextRewardTooltipDisplay
    {
        public ItemOrUpgradePreviewTooltipDisplay(RewardPreviewTooltipWidget tooltip, IEnumerable<IRarityPresenter> itemRarities, IEnumerable<IRarityPresenter> trainingCardRarities, string category)
            : base(Describe(itemRarities, trainingCardRarities), tooltip, category)
        {
        }

        /// <summary>
        /// This is static because it runs inside the base constructor call, before this object
        /// exists. Item lines come before training card lines: item rarities Rare and Epic with
        /// card rarity Common give three lines joined by newlines, and two empty lists give an
        /// empty string.
        /// </summary>
        private static string Describe(IEnumerable<IRarityPresenter> itemRarities, IEnumerable<IRarityPresenter> trainingCardRarities)
        {
            var lines = new List<string>();
            AddLines(lines, itemRarities, LocalizationManager.GetLocalizedString("Rewards_Tooltip_Item"));
            AddLines(lines, trainingCardRarities, LocalizationManager.GetLocalizedString("Rewards_Tooltip_TrainingCard"));
            return string.Join("\n", lines.ToArray());
        }

        private static void AddLines(List<string> lines, IEnumerable<IRarityPresenter> rarities, string typeName)
        {
            foreach (var rarity in rarities)
            {
                // Each rarity gets the same subtitle format as a single item tooltip, with the
                // localized type name as its second argument.
                lines.Add(LocalizationManager.GetLocalizedStringWithFormat("Rewards_Tooltip_Rarity_Item_Subtitle", rarity.ColoredLocalizedRarityName, typeName));
            }
        }
    }
}
