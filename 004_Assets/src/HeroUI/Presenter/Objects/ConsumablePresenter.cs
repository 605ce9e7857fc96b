/*
 * Presents one consumable for the UI by combining the player's inventory record, which may be
 * null, with its config, which supplies id, rarity, art, cost, revenue and effect. Names and
 * sprites are built from the id through naming conventions and localization on each read.
 * QueryConsumeWith previews an XP consumable on a regiment by splitting the gained XP into one
 * progress step per level crossed.
 */
using Hero.Models;
using System.Collections.Generic;
using UnityEngine;

namespace HeroUI.Presenter.Objects
{
	public class ConsumablePresenter : IConsumablePresenter
    {
        private ParsedConsumableInventory _consumable;
        private ParsedConsumableConfig _config;

        public ConsumablePresenter(ParsedConsumableInventory consumable, ParsedConsumableConfig config)
        {
            _consumable = consumable;
            _config = config;
        }
        public string Id => _config.id;

        /// <summary>
        /// A null inventory record means the player owns none, so zero is shown instead of reading
        /// through null.
        /// </summary>
        public int Amount => (_consumable == null) ? 0 : _consumable.amount;

        public string Rarity => _config.rarity;

        public string LocalizedName => LocalizationManager.GetLocalizedString(NamingConventions.Localization.ConsumableName(Id), null);

        public string LocalizedDescription => LocalizationManager.GetLocalizedString(NamingConventions.Localization.ConsumableDescription(Id), null);

        public string SpriteName => NamingConventions.Assets.ConsumableSprite(_config.artId);

        /// <summary>
        /// Cost and Revenue build a new CostPresenter on every read.
        /// </summary>
        public ICostPresenter Cost => new CostPresenter(_config.cost);

        public ICostPresenter Revenue => new CostPresenter(_config.revenue);

        /// <summary>
        /// The effect's "amount" detail is cast straight to int, so it must exist and hold an int.
        /// </summary>
        public int EffectAmount => (int)_config.effect.details["amount"];

        /// <summary>
        /// The simulated XP equals EffectAmount; the result is empty when that amount is zero or
        /// negative, because the loop never runs. Example with level 2, MaxLevelXPFor(2)=100,
        /// (3)=200, (4)=300, CurrentXP 150 and amount 80: the first step fills to 200 (progress 0.5
        /// to 1.0, level up to 3), leaving 30; the second step goes 200 to 230 (progress 0 to 0.3)
        /// and ends the loop.
        /// </summary>
        public IEnumerable<LevelProgress> QueryConsumeWith(IRegimentPresenter regiment)
        {
            List<LevelProgress> progress = new List<LevelProgress>();
            int totalXpAfter = regiment.CurrentXP + EffectAmount;
            int xpToConsume = totalXpAfter - regiment.CurrentXP;
            int levelIterator = regiment.Level;
            int xpIterator = regiment.CurrentXP;

            while (xpToConsume > 0)
            {
                // While a higher rank exists, XP is applied only up to that rank's threshold, so
                // each step covers at most one level.
                if (regiment.HasRank(levelIterator + 1))
                {
                    int levelBeforeXp = regiment.MaxLevelXPFor(levelIterator);
                    int levelAfterXp = regiment.MaxLevelXPFor(levelIterator + 1);
                    int xpAfter = (xpIterator + xpToConsume > levelAfterXp) ? levelAfterXp : xpIterator + xpToConsume;
                    bool isLevelUp = (xpAfter == levelAfterXp);
                    if (isLevelUp)
                    {
                        levelIterator++;
                    }

                    LevelProgress currentLevel = new LevelProgress {
                        XpBefore = xpIterator,
                        XpAfter = xpAfter,
                        XpForNextLevel = levelAfterXp,
                        ProgressBefore = (float)(xpIterator - levelBeforeXp) / (float)(levelAfterXp - levelBeforeXp),
                        ProgressAfter = (float)(xpAfter - levelBeforeXp) / (float)(levelAfterXp - levelBeforeXp),
                        IsLevelUP = isLevelUp,
                        LevelAfter = levelIterator,
                        FrameRarityAfter = regiment.BorderRarityForLevel(levelIterator),
                        FrameSpriteNameAfter = regiment.BorderSpriteForLevel(levelIterator)
                    };
                    progress.Add(currentLevel);
                    // This subtracts the whole distance to the threshold even when it was not
                    // reached, which drives the remainder to zero or below and ends the loop after
                    // a partial step.
                    xpToConsume -= (levelAfterXp - xpIterator);
                    xpIterator = levelAfterXp;
                }
                else
                {
                    // With no higher rank, all remaining XP is added past the cap in one final
                    // step, with both progress values pinned at 1 and no level-up.
                    int xpAfter = xpIterator + xpToConsume;
                    int currentLevelXp = regiment.MaxLevelXPFor(levelIterator);
                    LevelProgress currentLevel = new LevelProgress
                    {
                        XpBefore = xpIterator,
                        XpAfter = xpAfter,
                        XpForNextLevel = currentLevelXp,
                        ProgressBefore = 1,
                        ProgressAfter = 1,
                        IsLevelUP = false,
                        LevelAfter = levelIterator,
                        FrameRarityAfter = regiment.BorderRarityForLevel(levelIterator),
                        FrameSpriteNameAfter = regiment.BorderSpriteForLevel(levelIterator)
                    };
                    progress.Add(currentLevel);
                    break;
                }
            }
            return progress;
        }
    }
}
