/*
 * Cuts damage to its owner by the bonus share, as a negative ThickSkin part, when the attacker's
 * class is Archer; all other hits get a zero Other part.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
    public class ThickSkinDamageModifier : IDamagePartModifier
    {
        double bonus;
        BaseUnit owner;

        public ThickSkinDamageModifier(BaseUnit owner, double bonus)
        {
            this.owner = owner;
            this.bonus = bonus;
        }

        public DamagePart GetDamagePart(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type)
        {
            var defenderIsOwner      = defender == owner;
            // Read before the owner check, so attacker.DamageSystem must be non-null on every
            // call.
            var attackerIsArcher     = attacker.DamageSystem.Class == UnitClass.Archer;

            if (defenderIsOwner)
            {
                if (attackerIsArcher)
                {
                    // Damage 40 with bonus 0.25 gives -10.
                    return new DamagePart(DamagePartType.ThickSkin, -(int)(damage * bonus));
                }
            }

            return new DamagePart(DamagePartType.Other, 0); // 0 bonus damage for all other units.
        }
    }
}
