using System.Collections.Generic;
using BattleLogic.Units;

namespace BattleLogic.Tiles
{
    /// <summary>
    /// The tiles a flying unit can reach: it passes over every tile, whatever the terrain, height or objects on it.
    /// </summary>
    public class MovementBFSFlyingIgnoringCurrentTile : MovementBFSIgnoringCurrentTile
    {
        public MovementBFSFlyingIgnoringCurrentTile(TileObject unit) : base(unit)
        {
        }

        /// <summary>
        /// All neighbours count, not only connected ones, and every tile is both reachable and
        /// passable, so nothing on the board stops the search.
        /// </summary>
        protected override IEnumerable<ITile> NextTiles(ITile tile, Board board)
        {
            return tile.Neighbors();
        }

        protected override bool CanReach(ITile tile, Board board)
        {
            return true;
        }

        protected override bool CanGoOnFrom(ITile tile, Board board)
        {
            return true;
        }
    }
}
