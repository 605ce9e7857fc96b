/*
 * Yields one DamagePart from a damage amount, both units, their tiles and the damage type.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic {
    public interface IDamagePartModifier {
        DamagePart GetDamagePart(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type);
    }
}
