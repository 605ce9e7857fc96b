/*
 * Scales the per-unit damage range and the lightning and crit bonus amounts by one factor,
 * truncating each toward zero, while chances and flat damage pass through unchanged.
 */
using System;

namespace BattleLogic
{
    [Serializable]
    public class MultiplyBaseDamagesModifier : StatsDecorator
    {
        double factor;

        public MultiplyBaseDamagesModifier(IStats internalStats, double _factor) : base(internalStats)
        {
            factor = _factor;
        }

        public override int DamageMin
        {
            get
            {
                // Factor 1.5 turns DamageMin 7 into 10, since 10.5 is truncated.
                return (int)(base.DamageMin * factor);
            }
        }
        public override int DamageMax
        {
            get
            {
                return (int)(base.DamageMax * factor);
            }
        }

        public override int LightningHitBonusDamageMin
        {
            get
            {
                return (int)(base.LightningHitBonusDamageMin * factor);
            }
        }

        public override int LightningHitBonusDamageMax
        {
            get
            {
                return (int)(base.LightningHitBonusDamageMax * factor);
            }
        }

        public override int CriticalHitBonusDamage
        {
            get
            {
                return (int)(base.CriticalHitBonusDamage * factor);
            }
        }

        /// <summary>
        /// Passes the chance through as the base class would, so only amounts are scaled.
        /// </summary>
        public override double CriticalHitChance
        {
            get
            {
                return base.CriticalHitChance;
            }
        }
    }
}
