/*
 * Applies a parsed regiment upgrade to a regiment held in one of two forms:
 * LegacyRegimentUpgradeLogic works on a StatefulRegiment and RegimentUpgradeLogic works on a
 * ParsedStatefulRegiment. In both classes ApplyToRegiment is the entry point. It converts the
 * upgrade's upgradeType string with StringToRegimentUpgradeType and dispatches to one of the
 * stack, stats or ability helpers. Any other type, or a null regiment, leaves the regiment
 * unchanged. The helpers change the passed regiment or stats object in place and return nothing.
 */
using System.Collections;

namespace Hero.Controllers
{
    using System.Collections.Generic;
    using HeroUI.Presenter.Objects;
    using UnityEngine;
    using Alsanor.LitJSON;
    using Hero;
    using Hero.Models;
    using Hero.Network;
    using HeroLinq;

    public static class LegacyRegimentUpgradeLogic
    {
        public static void ApplyStackIncrease(this ParsedRegimentUpgrade regimentUpgrade, StatefulRegiment regiment)
        {
            int increaseValue = regimentUpgrade.details.stackSizeIncrease;
            DebugLog.Info("Apply Stack Size Increase: {0}", increaseValue);
            // Only negative values such as -1 skip the call. A value of 0 passes the check and
            // reaches AddUnitsToStackSize as a zero increase.
            if (increaseValue > -1)
                regiment.AddUnitsToStackSize (increaseValue);
        }

        /// <summary>
        /// The whole stat delta is handed to UnitStats.ApplyStatChange, so how each field is
        /// combined is decided there, not here.
        /// </summary>
        static void ApplyStatsUpgrade(this ParsedRegimentUpgrade regimentUpgrade, UnitStats stats)
        {
            stats.ApplyStatChange (regimentUpgrade.details.stats);
        }

        static void ApplyAbility(this ParsedRegimentUpgrade regimentUpgrade, StatefulRegiment regiment)
        {
            // Copies the current abilities into a new list, so the regiment ends up with a fresh
            // array that has the new id last. The copy and reassignment happen even when abilityId
            // is null or empty, so the contents stay the same.
            var abilities = new List<string> ();
            foreach (var ability in regiment.abilities)
            {
                abilities.Add (ability);
            }
            if (!string.IsNullOrEmpty (regimentUpgrade.details.abilityId)) 
            {
                // No duplicate check is made, so an id already present is appended a second time.
                abilities.Add (regimentUpgrade.details.abilityId);
            }
            regiment.abilities = abilities.ToArray ();
        }

        public static void ApplyToRegiment(this ParsedRegimentUpgrade regimentUpgrade, StatefulRegiment regiment)
        {            
            if(regiment != null)
            {
                DebugLog.Info("applying upgrade to legacy regiment");

                // The upgrade type arrives as a string and is mapped to the enum before dispatch.
                var upgradeType = regimentUpgrade.upgradeType.StringToRegimentUpgradeType();
                if (upgradeType == RegimentUpgradeType.GenericStack)
                {
                    regimentUpgrade.ApplyStackIncrease(regiment);
                }
                else if (upgradeType == RegimentUpgradeType.RegimentStats)
                {
                    // For the legacy form the stat delta targets the regiment's _Stats object
                    // rather than the regiment itself.
                    regimentUpgrade.ApplyStatsUpgrade (regiment._Stats);
                }
                else if(upgradeType == RegimentUpgradeType.Ability)
                {
                    regimentUpgrade.ApplyAbility (regiment);
                }
            }
        }
    }
    
    public static class RegimentUpgradeLogic
    {
        public static void ApplyStackIncrease(this ParsedRegimentUpgrade regimentUpgrade, ParsedStatefulRegiment regiment)
        {
            int increaseValue = regimentUpgrade.details.stackSizeIncrease;
            DebugLog.Info("Apply Stack Size Increase: {0}", increaseValue);
            // Mirrors the legacy rule: anything below zero is ignored, and zero is a no-op add.
            if (increaseValue > -1)
            {                    
                // Stack size is kept both on the regiment and inside its stats. Both are raised by
                // the same amount so they stay equal, for example 10 with an increase of 5 gives
                // 15 in both places.
                regiment.stackSize += increaseValue;
                regiment.stats.stackSize += increaseValue;
            }
        }
        /// <summary>
        /// Adds every field of the delta to the matching field of the target. For example, hp 100
        /// with a delta of 20 becomes 120, and a negative delta lowers the stat.
        /// </summary>
        public static void ApplyStatsUpgrade(this ParsedRegimentUpgrade regimentUpgrade, ParsedRegimentTemplateStats stats)
        {
            DebugLog.Info("Apply Stats upgrade");
            
            stats.hp += regimentUpgrade.details.stats.hp;
            stats.attackRating += regimentUpgrade.details.stats.attackRating;
            stats.armor += regimentUpgrade.details.stats.armor;
            stats.resistance += regimentUpgrade.details.stats.resistance;
            stats.move += regimentUpgrade.details.stats.move;
            stats.range += regimentUpgrade.details.stats.range;
            stats.minA += regimentUpgrade.details.stats.minA;
            stats.maxA += regimentUpgrade.details.stats.maxA;
            stats.criticalMultiplier += regimentUpgrade.details.stats.criticalMultiplier;
            stats.criticalBonus += regimentUpgrade.details.stats.criticalBonus;
            stats.criticalChance += regimentUpgrade.details.stats.criticalChance;
            stats.decimate += regimentUpgrade.details.stats.decimate;
            // Only stats.stackSize changes on this path; regiment.stackSize is updated only by
            // ApplyStackIncrease.
            stats.stackSize += regimentUpgrade.details.stats.stackSize;
        }

        public static void ApplyAbility(this ParsedRegimentUpgrade regimentUpgrade, ParsedStatefulRegiment regiment)
        {
            DebugLog.Info("Apply Ability");
            // Only the exact empty string is excluded. Otherwise the id is appended as a
            // one-element sequence, with no check for an id that is already present.
            if (regimentUpgrade.details.abilityId != string.Empty)
            {
                regiment.abilities =
                    regiment.abilities.Concat(Enumerable.Repeat(regimentUpgrade.details.abilityId, 1)).ToArray();
            }
        }

        public static void ApplyToRegiment(this ParsedRegimentUpgrade regimentUpgrade, ParsedStatefulRegiment regiment)
        {            
            if(regiment != null)
            {
                DebugLog.Info("applying upgrade to regiment in model");

                var upgradeType = regimentUpgrade.upgradeType.StringToRegimentUpgradeType();
                if (upgradeType == RegimentUpgradeType.GenericStack)
                {
                    regimentUpgrade.ApplyStackIncrease(regiment);
                }
                else if (upgradeType == RegimentUpgradeType.RegimentStats)
                {
                    // The stats path receives regiment.stats, so it changes the regiment's stat
                    // block directly.
                    regimentUpgrade.ApplyStatsUpgrade (regiment.stats);
                }
                else if(upgradeType == RegimentUpgradeType.Ability)
                {
                    regimentUpgrade.ApplyAbility (regiment);
                }
            }
        }
    }
}
