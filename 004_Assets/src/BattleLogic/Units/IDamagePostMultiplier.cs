/*
 * Same inputs as IDamagePartModifier.GetDamagePart, but yields a DamageMultiplier instead.
 */
using BattleLogic.Tiles;

namespace BattleLogic.Units {
    public interface IDamagePostMultiplier {
        DamageMultiplier GetDamageMultiplier(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type);
    }
}
