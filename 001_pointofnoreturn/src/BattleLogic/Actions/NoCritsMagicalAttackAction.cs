/*
 * Performs a magical attack whose stats are wrapped in NoCriticalModifier before damage is
 * computed; bonus and pre-multiplier pass through to MagicalAttack unchanged.
 */
using System;

namespace BattleLogic.Actions
{
    [Serializable]
    public class NoCritsMagicalAttackAction : MagicalAttackAction
    {
        public NoCritsMagicalAttackAction(Units.BaseUnit attacker, Units.BaseUnit target, double bonus = 0, double _preMultiplier = 1)
            : base(attacker, target, bonus, _preMultiplier)
        {
        }

        public override void Apply(HeroBattleState state)
        {
            Attacker.MagicalAttack(Target, bonus, preMultiplier, stats => new NoCriticalModifier(stats));
        }
    }
}
