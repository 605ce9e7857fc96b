using System.Collections.Generic;
using BattleLogic.Units;

namespace BattleLogic.Tiles
{
    /// <summary>
    /// The tiles a walking unit can move through, one movement point a step: only between connected
    /// tiles, never into a tile that holds another object (its own tile is where it starts), and no
    /// further from a tile that hinders it (swamp, fire, an enemy's zone of control).
    /// </summary>
    public class MovementBFSIgnoringCurrentTile : BFS
    {
        protected readonly TileObject unit;

        public MovementBFSIgnoringCurrentTile(TileObject unit)
        {
            this.unit = unit;
        }

        protected override IEnumerable<ITile> NextTiles(ITile tile, Board board)
        {
            return tile.ConnectedNeighbors();
        }

        /// <summary>
        /// Only empty tiles are destinations. The starting tile holds the unit itself, so it is not
        /// judged by this rule.
        /// </summary>
        protected override bool CanReach(ITile tile, Board board)
        {
            return tile.IsEmpty(board);
        }

        /// <summary>
        /// A hindering tile can still be entered; the search just goes no further from it, so the
        /// move ends there.
        /// </summary>
        protected override bool CanGoOnFrom(ITile tile, Board board)
        {
            return !tile.AffectedTile(board).Hinders(unit);
        }
    }
}
