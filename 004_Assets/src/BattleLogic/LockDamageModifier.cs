/*
 * Returns a Lock multiplier of the bonus whenever its owner is the defender, and a neutral 1.0
 * tagged Base for any other defender.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
    public class LockDamageModifier : IDamagePostMultiplier
    {
        private BaseUnit owner;
        private double bonus;

        public LockDamageModifier(BaseUnit owner, double bonus)
        {
            this.owner = owner;
            this.bonus = bonus;
        }

        public DamageMultiplier GetDamageMultiplier(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type)
        {
            if (owner == defender)
            {
                // Only the defender is checked, so the owner's own attacks are unaffected.
                return new DamageMultiplier(DamagePartType.Lock, this.bonus);
            }

            return new DamageMultiplier(DamagePartType.Base, 1.0);
        }
    }
}
