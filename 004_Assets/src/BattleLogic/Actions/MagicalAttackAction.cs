/*
 * Defines three attack actions that differ in damage kind and in whether critical hits can happen.
 * The magical action passes a null stats modifier to MagicalAttack. Its no-crit subclass reuses
 * its constructor and prediction, but its Apply passes a modifier that wraps the attacker's stats
 * in NoCriticalModifier. The physical no-crit action keeps that modifier in a field and hands it
 * to both Attack and PhysicalDamagePrediction.
 */
using System;
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
	public class MagicalAttackAction : AttackAction
    {
		/// <summary>
		/// The new keyword hides the inherited member of the same name; the methods here read this
		/// field, which the constructor sets from its argument.
		/// </summary>
		protected new double preMultiplier = 1;

		public MagicalAttackAction (BaseUnit attacker, BaseUnit target, double bonus = 0, double _preMultiplier = 1) 
		: base (attacker, target, bonus)
        {
			preMultiplier = _preMultiplier;
		}


		public override void Apply (HeroBattleState state)
        {
			Attacker.MagicalAttack (Target, bonus, preMultiplier, null);
		}

		public override DamagePrediction MyDamagePrediction(ITile attackerTile, Func<IStats, IStats> modifier = null)
        {
			return Attacker.MagicalDamagePrediction (Target, attackerTile, Target.CurrentTile, bonus, preMultiplier);
		}

		public override string ToString ()
        {
			return string.Format ("[MagicalAttackAction: Attacker={0}, Target={1}]", Attacker, Target);
		}
	}

	public class NoCritsMagicalAttackAction : MagicalAttackAction
    {
		public NoCritsMagicalAttackAction (BaseUnit attacker, BaseUnit target, double bonus = 0, double _preMultiplier = 1) 
            : base (attacker, target, bonus, _preMultiplier)
        {
        }

		public override void Apply (HeroBattleState state)
        {
			// A fresh lambda is built at each Apply, and it wraps whatever stats it receives in
			// NoCriticalModifier.
			Attacker.MagicalAttack (Target, bonus, preMultiplier, (IStats stats) => new NoCriticalModifier (stats));
		}
	}

	public class NoCritsPhysicalAttackAction : AttackAction
    {
		Func<IStats, IStats> noCritModifier;
		protected new double preMultiplier = 1;

		public NoCritsPhysicalAttackAction (BaseUnit attacker, BaseUnit target, double bonus = 0, double _preMultiplier = 1) 
            : base (attacker, target, bonus)
        {
			preMultiplier = _preMultiplier;
			// Stored once, so that Apply and MyDamagePrediction use the same modifier and the
			// prediction leaves out crits just as the strike does.
			noCritModifier = (IStats stats) => new NoCriticalModifier (stats);

        }

		public override void Apply (HeroBattleState state)
        {
			Attacker.Attack (Target, bonus, noCritModifier, preMultiplier);
		}
        
		public override DamagePrediction MyDamagePrediction(ITile attackerTile, Func<IStats, IStats> modifier = null)
        {
			return Attacker.PhysicalDamagePrediction (Target, attackerTile, Target.CurrentTile, bonus, 
                noCritModifier, preMultiplier);
		}
	}
}
