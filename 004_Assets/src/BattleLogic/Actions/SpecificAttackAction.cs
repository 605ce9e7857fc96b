/*
 * Attack action whose Apply and prediction both wrap the attacker's stats in a
 * SpecificDamageModifier built from damage, the target and the two ignore flags.
 */
using System;
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class SpecificAttackAction : AttackAction
    {
        protected int damage;
        protected bool ignoreHeightBonus;
        protected bool ignoreAttackRating;

        /// <summary>
        /// No preMultiplier is passed to the base, so it stays 1.0 and agrees with the 1 given
        /// explicitly in Apply.
        /// </summary>
        public SpecificAttackAction(BaseUnit attacker, BaseUnit target, int damage, double bonus = 0, bool ignoreHeightBonus = false, bool ignoreAttackRating = false) 
            : base (attacker, target, bonus)
        {
            this.damage = damage;
            this.ignoreHeightBonus = ignoreHeightBonus;
            this.ignoreAttackRating = ignoreAttackRating;
        }

		public override void Apply (HeroBattleState state)
        {
			Attacker.Attack (Target, bonus, (stats) => new SpecificDamageModifier(stats, damage, Target, 
		        ignoreHeightBonus, ignoreAttackRating), 
		        preMultiplier: 1);
		}

        public override DamagePrediction MyDamagePrediction(ITile attackerTile, Func<IStats, IStats> modifier = null)
        {
            // The caller's modifier argument is replaced by the SpecificDamageModifier, so
            // predictions use the same stats as Apply.
            return Attacker.PhysicalDamagePrediction(Target, attackerTile, Target.CurrentTile, bonus, (stats) => new SpecificDamageModifier(stats, damage, Target, 
                ignoreHeightBonus, ignoreAttackRating), preMultiplier);
        }

        public override string ToString()
        {
            return string.Format("[SpecificAttackAction: Attacker={0}, Target={1}, Damage={2}]", Attacker, Target, damage);
        }
    }
}
