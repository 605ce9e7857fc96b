/*
 * Attack that replaces the computed damage with a fixed amount by passing a SpecificDamageModifier
 * with that damage into the attacker's stats.
 */
using System;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic;

namespace BattleLogic.Actions
{
	[Serializable]
	public class SpecificAttackAction : AttackAction
	{
		public SpecificAttackAction (BaseUnit attacker, BaseUnit target, int damage, double bonus = 0) : base(attacker, target, bonus)
		{
			this.damage = damage;
		}

		protected int damage;

		public override void Apply (HeroBattleState state)
		{
			Attacker.Attack (Target, bonus, (stats) => new SpecificDamageModifier (stats, damage));
		}

		/// <summary>
		/// Uses the same modifier as Apply, so the prediction shows the fixed damage rather than
		/// the normal calculation.
		/// </summary>
		public override DamagePrediction MyDamagePrediction (ITile attackerTile)
		{
			return Attacker.PhysicalDamagePrediction(Target,attackerTile, Target.CurrentTile, bonus, (stats) => new SpecificDamageModifier (stats, damage));
		}

		public override string ToString ()
		{
			return string.Format ("[SpecificAttackAction: Attacker={0}, Target={1}, Damage={2}]", Attacker, Target,damage);
		}
	}
}
