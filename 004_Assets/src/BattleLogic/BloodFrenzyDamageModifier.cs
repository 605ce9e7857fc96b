/*
 * Produces a BloodFrenzy damage part worth the incoming damage times the bonus, for every attack
 * regardless of attacker, defender, tiles or damage type.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
    public class BloodFrenzyDamageModifier : IDamagePartModifier
    {
        double bonus;

        public BloodFrenzyDamageModifier(BaseUnit owner, double bonus)
        {
            this.bonus = bonus;
        }

        public DamagePart GetDamagePart(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type)
        {
            // Truncates toward zero, so damage 45 with bonus 0.2 gives a part of 9.
            return new DamagePart(DamagePartType.BloodFrenzy, (int)(damage * bonus));
        }
    }
}
