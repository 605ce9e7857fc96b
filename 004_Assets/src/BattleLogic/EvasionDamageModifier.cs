/*
 * Lets its owner shed a share of incoming damage, as a negative Evasion part, when it is hit by
 * magic or from beyond an adjacent hex. Melee physical hits and hits on other units get a zero
 * part.
 */
using BattleLogic.Coordinates;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
    public class EvasionDamageModifier : IDamagePartModifier
    {
        private float Bonus;
        private BaseUnit Owner;

        public EvasionDamageModifier(float Bonus, BaseUnit owner)
        {
            this.Bonus = Bonus;
            this.Owner = owner;
        }

        public DamagePart GetDamagePart(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type)
        {
            // Hex distance 1 means adjacent; distance 2 or more counts as far.
            var AttackerIsFar = (HexMath.Distance(defenderTile, attackerTile) > 1);
            var DefenderIsOwner = (defender == Owner);

            if (DefenderIsOwner)
            {
                if (AttackerIsFar || type == DamageType.Magical)
                {
                    // Damage 40 with Bonus 0.25 gives -10.
                    return new DamagePart(DamagePartType.Evasion, -(int)(damage * Bonus));
                }
            }

            return new DamagePart(DamagePartType.Other, 0); // 0 bonus damage for all other units.
        }
    }
}
