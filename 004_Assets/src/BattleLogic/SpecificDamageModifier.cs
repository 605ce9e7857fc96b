/*
 * Makes the wrapped stats deal one fixed amount every time: per-unit damage is zero and both flat
 * bounds equal the amount. DamageSystem's range therefore collapses to that number whatever the
 * stack size.
 */
using System;
using BattleLogic.Units;

namespace BattleLogic
{
    //This modifer is for situation where a unit must only deal a predefined, specific amount of damage every time
    [Serializable]
    public class SpecificDamageModifier : StatsDecorator
    {
        int damage;
        bool ignoreHeightBonus;
        bool ignoreAttackRating;
        BaseUnit target;

        public SpecificDamageModifier(IStats internalStats, int damage, BaseUnit target, bool ignoreHeightBonus, bool ignoreAttackRating = false) : base(internalStats)
        {
            this.damage = damage;
            this.ignoreHeightBonus = ignoreHeightBonus;
            this.ignoreAttackRating = ignoreAttackRating;
            this.target = target;
        }

        public override int DamageMin
        {
            get
            {
                return 0;
            }
        }
        public override int DamageMax
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// DamageSystem's minimum becomes 0 × units + damage, so a stack of 8 with damage 25 still
        /// rolls exactly 25.
        /// </summary>
        public override int DamageMinFlat
        {
            get
            {
                return damage;
            }
        }
        public override int DamageMaxFlat
        {
            get
            {
                return damage;
            }
        }

        public override bool IgnoreHeightBonus
        {
            get
            {
                return ignoreHeightBonus;
            }
        }

        public override double Attack
        {
            get
            {
                // Returning the target's Defense makes physical effectiveness Defense / Defense =
                // 1.0, so the fixed amount is not scaled; target must be set when
                // ignoreAttackRating is true. Crit, lightning and decimate still come from the
                // wrapped stats and can add on top.
                return ignoreAttackRating ? target.DamageSystem.UnitStats.Defense : base.Attack;
            }
        }
    }
}
