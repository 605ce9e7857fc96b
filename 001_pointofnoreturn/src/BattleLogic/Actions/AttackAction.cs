/*
 * Attack from one unit on another. Apply runs the attack with an extra bonus value, and
 * MyDamagePrediction estimates the result from a chosen attacker tile.
 */
using System;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic;

namespace BattleLogic.Actions
{
	[Serializable]
	public class AttackAction : YieldAction
	{
		protected double bonus;
		public AttackAction (BaseUnit attacker, BaseUnit target, double bonus = 0) : base(attacker)
		{
			if (attacker == null) {
				throw new HeroGameModelException ("Attacker cannot be null");
			}
			this.Target = target;
			this.Attacker = attacker;
			this.bonus = bonus;
		}

		public BaseUnit Attacker{ get; private set;}

		public BaseUnit Target { get; private set;}

		/// <summary>
		/// Looks both units up in the other battle by their current tiles, so the copy only makes
		/// sense when that battle has the same units on the same tiles.
		/// </summary>
		public override PlayerAction CopyFrom (HeroBattleState battle)
		{
			var attacker = ContentFrom (battle, Attacker.CurrentTile) as BaseUnit;
			var target = ContentFrom (battle, Target.CurrentTile) as BaseUnit;
			return new AttackAction (attacker, target, bonus);
		}

		public override void Apply (HeroBattleState state)
		{
			Attacker.Attack (Target, bonus);
		}

		public override DamagePrediction MyDamagePrediction (ITile attackerTile)
		{
			return Attacker.PhysicalDamagePrediction(Target,attackerTile, Target.CurrentTile, bonus);
		}

		public override string ToString ()
		{
			return string.Format ("[AttackAction: Attacker={0}, Target={1}]", Attacker, Target);
		}


	}
}
