/*
 * Plain fields that LitJSON fills for item placements on the map, item states and item details,
 * plus a converter from parsed item stats to UnitStats. ItemFactory joins
 * NewParsedItemState.itemId to NewParsedItemDetails.id, and each entry of a details stats list
 * becomes the bonus for one item level.
 */
using System;
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
    public class NewParsedItemData
    {
        public int Col;
        public string ItemId;
        public int Row;

        public NewParsedItemData ()
        {
        }
    }

    public class NewParsedItemState
    {
        public string itemId;
        public int level;
    }

    public class NewParsedItemDetails
    {
        public string id;
        public string itemSlot;
        /// <summary>
        /// Defaults to empty, so a details record without this key still yields a non-null
        /// category.
        /// </summary>
        public string artCategoryId = string.Empty;
        public int artPackageId;
        public List<ParsedItemStats> stats;
    }

    public class ParsedItemStats
    {
        public int move;
        public int range;
        public int stackSize;
        public double attackRating;
        public double hp;
        public double minA;
        public double maxA;
        public double armor;
        public double resistance;
        public double decimate;
        public double criticalBonus;
        public double criticalChance;

        public double lightningJumpChance;
        public int lightningBonusMin;
        public int lightningBonusMax;

        public UnitStats ToUnitStats()
        {
            // Convert.ToInt32 rounds doubles to the nearest integer with ties to even, so an hp of
            // 2.5 becomes 2 and 3.5 becomes 4; a value outside int range throws OverflowException.
            // criticalChance, decimate and lightningJumpChance stay double, and the result has
            // null abilities and walking movement.
            return new UnitStats(
                move,
                range,
                stackSize,
                System.Convert.ToInt32(attackRating),
                System.Convert.ToInt32(hp),
                System.Convert.ToInt32(minA),
                System.Convert.ToInt32(maxA),
                System.Convert.ToInt32(armor),
                System.Convert.ToInt32(resistance),
                System.Convert.ToInt32(criticalBonus),
                criticalChance,
                decimate,
                System.Convert.ToInt32(lightningBonusMin),
                System.Convert.ToInt32(lightningBonusMax),
                lightningJumpChance,
                (IAbilitiesDefinition)null,
                BattleLogic.Units.MovementType.Walking
            );
        }
    }
}
