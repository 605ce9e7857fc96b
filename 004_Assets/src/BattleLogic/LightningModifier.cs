/*
 * Wraps a unit's stats to override its lightning bonus range and jump chance for a given target.
 * It can also strip the attacker's own damage and switch off a fixed set of damage bonuses.
 * Everything not overridden is read through from the wrapped stats.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Units;

namespace BattleLogic
{
    [Serializable]
    public class LightningModifier : StatsDecorator
    {
        private int OverrideDamageMin;
        private int OverrideDamageMax;
        private double OverrideJumpChance;
        private bool ignoreBonuses;
        private bool ignoreAttackerDamage;
        private BaseUnit target;

        List<DamagePartType> bonusesToIgnore;

        public LightningModifier(IStats internalStats, int damageMin, int damageMax, double jumpChance, BaseUnit target, bool ignoreBonuses = false, bool ignoreAttackerDamage = false) : base(internalStats)
        {
            OverrideDamageMin = damageMin;
            OverrideDamageMax = damageMax;
            OverrideJumpChance = jumpChance;
            this.ignoreBonuses = ignoreBonuses;
            this.ignoreAttackerDamage = ignoreAttackerDamage;
            this.target = target;
            // The ignore list exists only when ignoreBonuses is set; otherwise IgnoreBonuses falls
            // back to the wrapped stats.
            if (ignoreBonuses)
            {
                bonusesToIgnore = new List<DamagePartType>() { DamagePartType.Absorbed,
                    DamagePartType.Decimate,
                    DamagePartType.Evasion,
                    DamagePartType.Height,
                    DamagePartType.ProtectedFlanks,
                    DamagePartType.Rush,
                    DamagePartType.SwampDamage};
            }
        }

        public override int LightningHitBonusDamageMin
        {
            get
            {
                return OverrideDamageMin;
            }
        }

        public override int LightningHitBonusDamageMax
        {
            get
            {
                return OverrideDamageMax;
            }
        }

        public override double LightningJumpChance
        {
            get
            {
                return OverrideJumpChance;
            }
        }

        /// <summary>
        /// Height is ignored exactly when the other bonuses are, so ignoreBonuses drives both.
        /// </summary>
        public override bool IgnoreHeightBonus
        {
            get
            {
                return ignoreBonuses;
            }
        }

        public override List<DamagePartType> IgnoreBonuses
        {
            get
            {
                return ignoreBonuses ? bonusesToIgnore : base.IgnoreBonuses;
            }
        }

        public override int DamageMin
        {
            get
            {
                // With ignoreAttackerDamage the per-unit damage is zero, so DamageSystem's base
                // range shrinks to the flat damage and the lightning extra carries the hit.
                return ignoreAttackerDamage ? 0 : base.DamageMin;
            }
        }

        public override int DamageMax
        {
            get
            {
                return ignoreAttackerDamage ? 0 : base.DamageMax;
            }
        }

        public override double Attack
        {
            get
            {
                // Reads the target's Resist at each call, so target must be set whenever
                // ignoreAttackerDamage is true. Against magical damage DamageSystem then divides
                // Resist by itself, which gives a multiplier of 1.0 inside the default 0.7 to 1.5
                // clamp.
                return ignoreAttackerDamage ? target.DamageSystem.UnitStats.Resist : base.Attack;
            }
        }
    }
}
