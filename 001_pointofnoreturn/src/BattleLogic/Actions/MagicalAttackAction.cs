/*
 * Builds an attack whose damage is magical: Apply passes the target, flat bonus and pre-multiplier
 * to the attacker's MagicalAttack, and MyDamagePrediction hands the same values to
 * MagicalDamagePrediction, so the forecast and the strike use the same inputs. CopyFrom rebinds
 * the action to another battle state by taking the units found on the same tiles there.
 */
using System;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic;

namespace BattleLogic.Actions
{
	[Serializable]
	public class MagicalAttackAction : AttackAction
	{

		public MagicalAttackAction (BaseUnit attacker, BaseUnit target, double bonus = 0, double _preMultiplier = 1) : base(attacker, target, bonus)
		{
			preMultiplier = _preMultiplier;
		}

		protected double preMultiplier = 1;

		public override PlayerAction CopyFrom (HeroBattleState battle)
		{
			var attacker = ContentFrom (battle, Attacker.CurrentTile) as BaseUnit;
			var target = ContentFrom (battle, Target.CurrentTile) as BaseUnit;
			return new MagicalAttackAction (attacker, target, bonus, preMultiplier);
		}

		public override void Apply (HeroBattleState state)
		{
			Attacker.MagicalAttack (Target, bonus, preMultiplier);
		}

		public override DamagePrediction MyDamagePrediction (ITile attackerTile)
		{
			return Attacker.MagicalDamagePrediction (Target, attackerTile, Target.CurrentTile, bonus, preMultiplier);
		}

		public override string ToString ()
		{
			return string.Format ("[MagicalAttackAction: Attacker={0}, Target={1}]", Attacker, Target);
		}
	}
}
