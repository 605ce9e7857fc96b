/*
 * Applies the given multiplier, tagged Weakness, to every hit its owner takes, and a neutral 1.0
 * tagged Base to hits on any other unit.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
	public class WeaknessDamageModifier : IDamagePostMultiplier
    {
        private BaseUnit _owner;
        private double _multiplier;

        public WeaknessDamageModifier(BaseUnit owner, double multiplier)
        {
            _owner = owner;
            _multiplier = multiplier;
        }

        public DamageMultiplier GetDamageMultiplier(int damage, BaseUnit attacker, ITile attackerTile, BaseUnit defender, ITile defenderTile, DamageType type)
        {
            // Only the defender is compared, so the owner's outgoing attacks are never affected.
            if (_owner == defender)
            {
                return new DamageMultiplier(DamagePartType.Weakness, _multiplier);
            }
            return new DamageMultiplier(DamagePartType.Base, 1.0);
        }
    }
}
