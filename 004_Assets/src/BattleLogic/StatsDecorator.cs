/*
 * Base for stat modifiers: it wraps another IStats, forwards every property to it, and lets
 * subclasses override only the values they change. Because the wrapped value is itself an IStats,
 * decorators stack, and each read walks the chain at call time, so a value reflects every layer
 * beneath it. Properties here are read-only; to get a settable copy, build a Stats from the
 * decorated chain.
 */
using System;
using System.Collections.Generic;

namespace BattleLogic
{
    [Serializable]
    public class StatsDecorator : IStats
    {
        /// <summary>
        /// The next layer down; an override that calls base reads its value from here.
        /// </summary>
        private IStats internalStats;

        public StatsDecorator(IStats internalStats)
        {
            this.internalStats = internalStats;
        }

        /// <summary>
        /// Each property is virtual so a subclass can replace one value. Overrides that call base,
        /// as MultiplyBaseDamagesModifier does, transform the inner value instead of discarding it.
        /// </summary>
        public virtual int HP
        {
            get { return internalStats.HP; }
        }

        public virtual int HPFlat
        {
            get
            {
                return internalStats.HPFlat;
            }
        }

        public virtual int DamageMin
        {
            get { return internalStats.DamageMin; }
        }

        public virtual int DamageMax
        {
            get { return internalStats.DamageMax; }
        }

        public virtual int DamageMinFlat
        {
            get { return internalStats.DamageMinFlat; }
        }

        public virtual int DamageMaxFlat
        {
            get { return internalStats.DamageMaxFlat; }
        }

        public virtual int Defense
        {
            get { return internalStats.Defense; }
        }

        public virtual int Resist
        {
            get { return internalStats.Resist; }
        }

        public virtual double DecimateBonus
        {
            get { return internalStats.DecimateBonus; }
        }

        /// <summary>
        /// Both ignore settings forward like the numeric stats unless a subclass overrides them, as
        /// LightningModifier and SpecificDamageModifier do for the height flag.
        /// </summary>
        public virtual bool IgnoreHeightBonus => internalStats.IgnoreHeightBonus;

        public virtual List<DamagePartType> IgnoreBonuses => internalStats.IgnoreBonuses;

        public virtual int CriticalHitBonusDamage
        {
            get { return internalStats.CriticalHitBonusDamage; }
        }

        public virtual double CriticalHitChance
        {
            get { return internalStats.CriticalHitChance; }
        }

        public virtual double Attack
        {
            get { return internalStats.Attack; }
        }

        public virtual int Movement
        {
            get { return internalStats.Movement; }
        }

        public virtual int Range
        {
            get { return internalStats.Range; }
        }

        public virtual int StackSize
        {
            get { return internalStats.StackSize; }
        }

        public virtual int LightningHitBonusDamageMin
        {
            get { return internalStats.LightningHitBonusDamageMin; }
        }

        public virtual int LightningHitBonusDamageMax
        {
            get { return internalStats.LightningHitBonusDamageMax; }
        }

        public virtual double LightningJumpChance
        {
            get { return internalStats.LightningJumpChance; }
        }

        public virtual double BonusesMultiplier
        {
            get { return internalStats.BonusesMultiplier; }
        }
    }
}
