/*
 * Read-only view of a unit's combat figures: health, damage range, defense, resist, attack,
 * critical and lightning bonuses, movement, range and stack size. IStatsModifier.Affect takes and
 * returns this type, so modified stats can be passed on as the same interface.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Units;

namespace BattleLogic {
    public interface IStats {
        int HP { get; }
        int HPFlat { get; }

        /// <summary>
        /// Min and max bound a damage range, each with a Flat counterpart.
        /// </summary>
        int DamageMin { get; }
        int DamageMax { get; }
        int DamageMinFlat { get; }
        int DamageMaxFlat { get; }

        int Defense { get; }
        int Resist { get; }
        double DecimateBonus { get; }
        bool IgnoreHeightBonus { get; }
        double BonusesMultiplier { get; }
        /// <summary>
        /// DamagePartType values listed here are bonuses this unit ignores.
        /// </summary>
        List<DamagePartType> IgnoreBonuses { get; }

        double Attack { get; }
        int CriticalHitBonusDamage { get; }
        double CriticalHitChance { get; }
        /// <summary>
        /// Lightning bonus damage is likewise a min-to-max range.
        /// </summary>
        int LightningHitBonusDamageMin { get; }
        int LightningHitBonusDamageMax { get; }
        double LightningJumpChance { get; }
    
        int Movement { get; }
        int Range { get; }

        int StackSize { get; }
    }
}
