/*
 * Returns a negative DeviousStep part that cuts damage by the bonus share when its owner is the
 * defender, and a zero part of type Other otherwise.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
    public class DeviousStepDamageModifier : IDamagePartModifier
    {
        double bonus;
        BaseUnit owner;

        public DeviousStepDamageModifier(BaseUnit owner, double bonus)
        {
            this.owner = owner;
            this.bonus = bonus;
        }

        public DamagePart GetDamagePart(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type)
        {
            if (owner == defender)
            {
                // Damage 30 with bonus 0.5 gives a part of -15.
                return new DamagePart(DamagePartType.DeviousStep, -(int)(damage * bonus));
            }
            return new DamagePart(DamagePartType.Other, 0); // 0 bonus damage for all other units.
        }
    }
}
