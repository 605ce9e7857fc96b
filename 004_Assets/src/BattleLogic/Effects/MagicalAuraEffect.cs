using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Effects
{
    /// <summary>
    /// Mostly logical terrain, as it does not change the damage system.
    /// It models "aura" of an unit.
    /// </summary>
    public class MagicalAuraEffect : TerrainEffect
    {
        public MagicalAuraEffect(BaseUnit owner, double bonus)
        {
            this.Bonus = bonus;
            this.Owner = owner;
        }

        public double Bonus { get; private set; }

        public BaseUnit Owner { get; private set; }

        /// <summary>
        /// Leaves the tile unchanged; the effect only carries Owner and Bonus for code that looks
        /// them up.
        /// </summary>
        public override ITile Affect(ITile target)
        {
            return target;
        }
    }
}
