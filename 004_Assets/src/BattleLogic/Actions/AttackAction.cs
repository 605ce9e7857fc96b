/*
 * Yield action in which Attacker attacks Target, passing along a flat bonus and a preMultiplier
 * that default to 0 and 1.0.
 */
using System;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class AttackAction : YieldAction
    {
        public BaseUnit Attacker { get; private set; }

        public BaseUnit Target { get; private set; }       
        
        protected double bonus;
        protected double preMultiplier;

        public AttackAction(BaseUnit attacker, BaseUnit target, double bonus = 0, double preMultiplier = 1.0) : base(attacker)
        {
            // Only the attacker is checked here; a null target is stored as given.
            if (attacker == null)
            {
                throw new HeroGameModelException("Attacker cannot be null");
            }
            Target = target;
            Attacker = attacker;                
            this.bonus = bonus;
            this.preMultiplier = preMultiplier;
        }

        public override void Apply(HeroBattleState state)
        {
            Attacker.Attack(Target, bonus, preMultiplier: preMultiplier);
        }
        
        public override DamagePrediction MyDamagePrediction(ITile attackerTile, Func<IStats, IStats> modifier = null)
        {
            // The forecast runs from attackerTile, which may differ from the attacker's real tile,
            // to the target's current tile, and uses the same bonus and preMultiplier that Apply
            // passes.
            return Attacker.PhysicalDamagePrediction(Target, attackerTile, Target.CurrentTile, bonus, modifier, preMultiplier);
        }

        public override string ToString()
        {
            return string.Format("[AttackAction: Attacker={0}, Target={1}, Bonus={2} Premultiplier={3}]", Attacker, Target, bonus, preMultiplier);
        }
    }
}
