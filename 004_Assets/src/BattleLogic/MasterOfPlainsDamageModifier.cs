/*
 * Gives its owner a MasterOfPlains multiplier when it attacks a non-Pike defender standing on a
 * Plain tile; every other case returns a neutral 1.0 tagged Base.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
	public class MasterOfPlainsDamageModifier : IDamagePostMultiplier
    {
        double bonus;
        BaseUnit owner;

        public MasterOfPlainsDamageModifier(BaseUnit owner, double bonus)
        {
            this.owner = owner;
            this.bonus = bonus;
        }

        public DamageMultiplier GetDamageMultiplier(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type)
        {
            // Both checks run before the owner test, so defender.DamageSystem and defenderTile
            // must be non-null on every call, not only for the owner's attacks.
            var defenderIsNotPike = defender.DamageSystem.Class != UnitClass.Pike;
            var defenderIsOnPlain = defenderTile.TileType == TileType.Plain;

            if (owner == attacker) // Bonus depends only on the owner attacking.
            {
                if (defenderIsNotPike && defenderIsOnPlain)
                {
                    return new DamageMultiplier(DamagePartType.MasterOfPlains, bonus);
                }
            }

            return new DamageMultiplier(DamagePartType.Base, 1.0);
        }
    }
}
