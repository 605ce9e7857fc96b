/*
 * Mutable holder for a unit's combat numbers that implements IStats with settable properties, so
 * it can be built by hand, copied from any IStats chain, or zeroed. The copy constructor reads
 * through whatever decorators wrap the source. The result is a flat snapshot of their current
 * values, and later changes to the source do not reach it. Zero returns an all-zero set except
 * BonusesMultiplier, which is 1.0.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Coordinates;
using BattleLogic.Tiles;

namespace BattleLogic
{
    [Serializable]
    public class Stats : IStats
    {
        public Stats() { }
        /// <summary>
        /// IgnoreBonuses is not among the copied values, so the copy's list stays null.
        /// </summary>
        public Stats(IStats copy)
        {
            HP                       = copy.HP;
            HPFlat                   = copy.HPFlat;
            DecimateBonus            = copy.DecimateBonus;
            DamageMax                = copy.DamageMax;
            DamageMin                = copy.DamageMin;
            DamageMaxFlat            = copy.DamageMaxFlat;
            DamageMinFlat            = copy.DamageMinFlat;
            Attack                   = copy.Attack;
            Defense                  = copy.Defense;
            Resist                   = copy.Resist;
            Movement                 = copy.Movement;
            Range                    = copy.Range;
            StackSize                = copy.StackSize;
            CriticalHitBonusDamage   = copy.CriticalHitBonusDamage;
            CriticalHitChance        = copy.CriticalHitChance;
            IgnoreHeightBonus        = copy.IgnoreHeightBonus;
            LightningHitBonusDamageMin = copy.LightningHitBonusDamageMin;
            LightningHitBonusDamageMax = copy.LightningHitBonusDamageMax;
            LightningJumpChance      = copy.LightningJumpChance;
            BonusesMultiplier        = copy.BonusesMultiplier;
        }

        /// <summary>
        /// Per-unit HP, which DamageSystem multiplies by the stack size.
        /// </summary>
        public int HP { get; set; }
        /// <summary>
        /// Extra HP added once, to the stack's top unit, not per unit.
        /// </summary>
        public int HPFlat { get; set; }
        /// <summary>
        /// Per-unit damage bounds multiplied by the units left; the Flat pair is added once on top.
        /// </summary>
        public int DamageMin { get; set; }
        public int DamageMax { get; set; }
        public int DamageMinFlat { get; set; }
        public int DamageMaxFlat { get; set; }
        public int Defense { get; set; }
        public int Resist { get; set; }
        /// <summary>
        /// Fraction of dealt damage added when this unit's class counters the target's class.
        /// </summary>
        public double DecimateBonus { get; set; }

        public bool IgnoreHeightBonus { get; set; }
        public List<DamagePartType> IgnoreBonuses { get; set; }

        public int CriticalHitBonusDamage { get; set; }
        /// <summary>
        /// Chances are compared against Random.NextDouble, so values of 1.0 or more always hit.
        /// </summary>
        public double CriticalHitChance { get; set; }

        public int LightningHitBonusDamageMin { get; set; }
        public int LightningHitBonusDamageMax { get; set; }
        public double LightningJumpChance { get; set; }

        /// <summary>
        /// Divided by the defender's Defense or Resist to get the effectiveness multiplier, which
        /// is then clamped.
        /// </summary>
        public double Attack { get; set; }
        public int Movement { get; set; }
        public int Range { get; set; }
        public int StackSize { get; set; }

        public double BonusesMultiplier { get; set; }

        /// <summary>
        /// Only BonusesMultiplier = 1.0 differs from a bare new Stats(), since the other fields
        /// already default to zero; IgnoreBonuses stays null.
        /// </summary>
        public static Stats Zero()
        {
            var stats = new Stats();
            stats.HP = 0;
            stats.HPFlat = 0;
            stats.DamageMax = 0;
            stats.DamageMin = 0;
            stats.DamageMaxFlat = 0;
            stats.DamageMinFlat = 0;
            stats.DecimateBonus = 0;
            stats.Attack = 0;
            stats.Defense = 0;
            stats.Resist = 0;
            stats.Movement = 0;
            stats.Range = 0;
            stats.StackSize = 0;
            stats.CriticalHitBonusDamage = 0;
            stats.CriticalHitChance = 0;
            stats.IgnoreHeightBonus = false;
            stats.LightningJumpChance = 0;
            stats.LightningHitBonusDamageMin = 0;
            stats.LightningHitBonusDamageMax = 0;
            stats.BonusesMultiplier = 1.0;

            return stats;
        }
    }
}
