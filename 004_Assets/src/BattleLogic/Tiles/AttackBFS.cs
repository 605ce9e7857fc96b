using System.Collections.Generic;
using BattleLogic.Units;

namespace BattleLogic.Tiles
{
    /// <summary>
    /// The tiles a unit can strike: a long ranged unit shoots over anything, a melee unit only strikes
    /// the tiles it is connected to (not across cliffs or into impassable tiles).
    /// </summary>
    public class AttackBFS : BFS
    {
        private readonly SimpleRanged unit;

        public AttackBFS(SimpleRanged unit)
        {
            this.unit = unit;
        }

        protected override IEnumerable<ITile> NextTiles(ITile tile, Board board)
        {
            // Ranged reach ignores terrain, while melee reach uses the same two-way,
            // height-limited links as walking.
            return unit.IsLongRanged() ? tile.Neighbors() : tile.ConnectedNeighbors();
        }
    }
}
