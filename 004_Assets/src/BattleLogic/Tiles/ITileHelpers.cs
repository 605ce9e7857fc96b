/*
 * Extension methods over ITile for a six-sided grid: rotating edge directions, walking rays of
 * tiles in one direction, reading and changing a tile's content on a Board, and finding which
 * neighbors can be stepped to. Every ray walk is built by TileGenerator, which keeps applying one
 * step function until it returns null. Content is reached through the tile's GetContent,
 * SetContent and ClearContent, so each content helper needs the board. A step between two tiles
 * needs both to be movable, each to accept the other as connected, and a height gap below
 * MAXIMUM_PASSABLE_HEIGHT.
 */
using System;
using HeroLinq;
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Units;

namespace BattleLogic.Tiles
{
    /// <summary>
    /// Extension for <see cref="ITile"/> that implements helper funcitons for searches and tile checking.
    /// </summary>
    public static class ITileHelpers
    {

        /// <summary>
        /// Public and mutable static, so changing it alters IsPassableByHeight for every caller;
        /// with 2, a gap of 0 or 1 passes and 2 or more blocks.
        /// </summary>
        static public int MAXIMUM_PASSABLE_HEIGHT = 2;

        #region Direction Helpers

        /// <summary>
        /// The rotation helpers do arithmetic on the values 0 to 5, going clockwise from North, so
        /// the order must stay as written.
        /// </summary>
        public enum EdgeDirection
        {
            North, NorthEast, SouthEast, South, SouthWest, NorthWest
        }

        public static EdgeDirection Opposite(this EdgeDirection direction)
        {
            var size = Enum.GetNames(typeof(EdgeDirection)).Length;
            // Adds half the count: SouthEast (2) plus 3 gives 5, NorthWest.
            return (EdgeDirection)(((int)direction + size / 2) % size);
        }

        public static EdgeDirection Clockwise(this EdgeDirection direction)
        {
            var size = Enum.GetNames(typeof(EdgeDirection)).Length;
            // NorthWest (5) wraps round to North (0).
            return (EdgeDirection)(((int)direction + 1) % size);
        }

        public static EdgeDirection CounterClockwise(this EdgeDirection direction)
        {
            var size = Enum.GetNames(typeof(EdgeDirection)).Length;
            // Adds size minus 1 instead of subtracting 1 so the modulo never sees a negative
            // value; North (0) plus 5 gives NorthWest.
            return (EdgeDirection)(((int)direction + (size - 1)) % size);
        }

        #endregion
		/// <summary>
		/// Enumerate tiles starting from the tile in the specified direction.
		/// </summary>
		/// <param name="direction">Direction.</param>
		public static IEnumerable<ITile> NeighboursInDirection(this ITile tile, EdgeDirection direction)
		{
			// The first element of each ray is the adjacent tile, not the starting tile.
			switch (direction) {
			case EdgeDirection.North:
				return tile.NorthTiles ();
			case EdgeDirection.NorthEast:
				return tile.NorthEastTiles ();
			case EdgeDirection.SouthEast:
				return tile.SouthEastTiles ();
			case EdgeDirection.South:
				return tile.SouthTiles ();
			case EdgeDirection.SouthWest:
				return tile.SouthWestTiles ();
            case EdgeDirection.NorthWest:
                return tile.NorthWestTiles();
            default:
                // Unreachable, as there are only 6 directions.
                string message = $"Direction {direction} is not supported.";
                throw new HeroGameModelException(message);
            }

		}
        /// <summary>
        /// Search all empty neighbor tiles.
        /// </summary>
        /// <param name="board">Board.</param>
        public static IEnumerable<ITile> EmptyNeighbors(this ITile tile, Board board)
        {
            return tile.Neighbors().Where(tail => tail.IsEmpty(board));
        }
        /// <summary>
        /// Search  attackable neighbor tiles.
        /// </summary>
        /// <param name="board">Board.</param>
        public static IEnumerable<IAttackable> AttackableNeighbors(this ITile tile, Board board)
        {
            // Neighbors that are empty or hold an object that is not IAttackable are dropped.
            return tile.Neighbors().Where(t => t.GetContent(board) != null  && t.GetContent(board) is IAttackable ).Select(t => t.GetContent(board) as IAttackable);
        }
        /// <summary>
        /// Determines whether this tile is empty.
        /// </summary>
        /// <param name="board">Board.</param>
        /// <returns><c>true</c> if this instance is empty; otherwise, <c>false</c>.</returns>
        public static bool IsEmpty(this ITile tile, Board board)
        {

            return tile.GetContent(board) == null;
        }
        /// <summary>
        /// Adds the unit to the tile.
        /// </summary>
        /// <param name="unit">Unit.</param>
        /// <param name="board">Board.</param>
        public static void AddUnit(this ITile tile, TileObject unit, Board board)
        {
            // Never overwrites: an occupied tile throws HeroGameModelException instead of
            // replacing its object.
            if (tile.GetContent(board) == null)
            {
                tile.SetContent(board, unit);
            }
            else
            {
                string message = $"Can't add Unit to {tile} that has Unit already";
                throw new HeroGameModelException(message);
            }
        }
        /// <summary>
        /// Clears the tile(Removes object from the tile).
        /// </summary>
        /// <param name="board">Board.</param>
        public static void Clean(this ITile tile, Board board)
        {
            tile.ClearContent(board);
        }

        /// <summary>
        /// Keeps occupied tiles whose object has a different Owner than unit; empty tiles and tiles
        /// of the same owner are dropped.
        /// </summary>
        public static IEnumerable<ITile> AttackableBy(this IEnumerable<ITile> tiles, TileObject unit, Board board)
        {
            return tiles.Where(attackableTile => 
                !attackableTile.IsEmpty(board) && 
                    attackableTile.GetContent(board).Owner != unit.Owner);
        }
            
        #region Tile Generation

        /// <summary>
        /// The recursive call is an argument to Concat, so it runs before Concat does: the whole
        /// ray is walked at once, nesting one Concat per tile. The start tile is left out and the
        /// walk ends at the first null step, so a tile with two tiles to its north yields exactly
        /// those two.
        /// </summary>
        static IEnumerable<ITile> TileGenerator(ITile tile, Func<ITile, ITile> fixedPoint)
        {
            var next = fixedPoint(tile);
            if (next == null)
            {
                return Enumerable.Empty<ITile>();
            }

            return Enumerable.Repeat(next, 1).Concat(TileGenerator(next, fixedPoint));
        }

        public static IEnumerable<ITile> NorthTiles(this ITile tile)
        {
            Func<ITile, ITile> findNext = t => t.North();
            return TileGenerator(tile, findNext);
        }

        public static IEnumerable<ITile> SouthTiles(this ITile tile)
        {
            Func<ITile, ITile> findNext = t => t.South();
            return TileGenerator(tile, findNext);
        }
       
        public static IEnumerable<ITile> NorthWestTiles(this ITile tile)
        {
            Func<ITile, ITile> findNext = t => t.NorthWest();
            return TileGenerator(tile, findNext);
        }

        public static IEnumerable<ITile> NorthEastTiles(this ITile tile)
        {
            Func<ITile, ITile> findNext = t => t.NorthEast(); 
            return TileGenerator(tile, findNext);
        }

        public static IEnumerable<ITile> SouthWestTiles(this ITile tile)
        {
            Func<ITile, ITile> findNext = t => t.SouthWest();
            return TileGenerator(tile, findNext);
        }

        public static IEnumerable<ITile> SouthEastTiles(this ITile tile)
        {
            Func<ITile, ITile> findNext = t => t.SouthEast();
            return TileGenerator(tile, findNext);
        }
        #endregion

        /// <summary>
        /// Returns an <see cref="IEnumerable"/> containing all neighbors that can be walked on - disregarding other units
        /// </summary>
        /// <param name="tile">Tile to search neighbors around</param>
        public static IEnumerable<ITile> ConnectedNeighbors(this ITile tile)
        {
            // Bridges and towers limit which sides pass the check below.
            return tile.Neighbors().Where(neighbor => AreSymetricallyConnected(tile, neighbor));
        }

        public static bool AreSymetricallyConnected(this ITile parent, ITile child)
        {
			// Both directions are checked because decorators accept only listed tiles: a plain
			// Tile beside a tower accepts it, but the tower accepts only its entrance.
			var connected = parent.Movable && child.Movable && parent.IsConnected (child) && child.IsConnected (parent) && IsPassableByHeight (parent, child); 
			return connected;
        }

        public static bool IsPassableByHeight(ITile parent, ITile child)
        {
            // With the limit at 2: heights 3 and 4 differ by 1 and pass; 3 and 5 differ by 2 and
            // fail.
            return Math.Abs(child.Height - parent.Height) < MAXIMUM_PASSABLE_HEIGHT;
        }

        public static IEnumerable<IEnumerable<ITile>> AllDirections(this ITile tile)
        {
            // Same order as EdgeDirection, so index i holds the ray for direction i.
            var directions = new[]
                {
                    tile.NorthTiles(), tile.NorthEastTiles(), tile.SouthEastTiles(),
                    tile.SouthTiles(), tile.SouthWestTiles(), tile.NorthWestTiles()
                };

            return directions;
        }

        /// <summary>
        /// Return tile after effects that are acting on the specified tile are calculated.
        /// </summary>
        /// <returns>Tile.</returns>
        public static ITile AffectedTile(this ITile tile, Board board)
        {
            // Starts from the tile itself and passes each effect's Affect result on to the next
            // effect in order; with no effects the tile comes back unchanged.
            return tile.TerrainEffects(board).Aggregate(tile, (iTile, effect) => effect.Affect(iTile));
        }
    }
}
