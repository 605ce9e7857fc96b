/*
 * Extension helpers over board tiles for six-direction geometry and occupancy. The six edge
 * directions are rotated by modular arithmetic. Straight rays are produced by stepping one way
 * until no tile follows. Occupancy is read and written through the board passed in, not held by
 * the tile. AreSymetricallyConnected is the movement test the abilities rely on, and AttackableBy
 * filters tiles down to enemy occupants.
 */
using BattleLogic.Actions;
using BattleLogic.Effects;
using BattleLogic.Units;
using HeroLinq;
using System;
using System.Collections.Generic;

namespace BattleLogic.Tiles
{
    public static class ITileHelpers
    {
        /// <summary>
        /// A height step must be strictly below this value, so with 2 a step of 1 passes and a step
        /// of 2 blocks. The value is read on each call.
        /// </summary>
        public static int MAXIMUM_PASSABLE_HEIGHT = 2;

        /// <summary>
        /// The declaration order matters: Opposite, Clockwise and CounterClockwise rely on the
        /// values running round in sequence.
        /// </summary>
        public enum EdgeDirection
        {
            North,
            NorthEast,
            SouthEast,
            South,
            SouthWest,
            NorthWest
        }

        public static EdgeDirection Opposite(this EdgeDirection direction)
        {
            var directions = Enum.GetNames(typeof(EdgeDirection)).Length;
            // With six directions, adding 3 mod 6 reverses a direction: North (0) gives South (3),
            // and SouthWest (4) gives NorthEast (1).
            return (EdgeDirection)(((int)direction + directions/2) % directions);
        }

        public static EdgeDirection Clockwise(this EdgeDirection direction)
        {
            var directions = Enum.GetNames(typeof(EdgeDirection)).Length;
            // NorthWest (5) wraps round to North (0).
            return (EdgeDirection)(((int)direction + 1) % directions);
        }

        public static EdgeDirection CounterClockwise(this EdgeDirection direction)
        {
            var directions = Enum.GetNames(typeof(EdgeDirection)).Length;
            // Adding five is subtracting one mod 6 without going negative: North (0) gives
            // NorthWest (5).
            return (EdgeDirection)(((int)direction + (directions - 1)) % directions);
        }

        public static IEnumerable<ITile> NeighboursInDirection(this ITile tile, EdgeDirection direction)
        {
            switch(direction)
            {
                case EdgeDirection.North:
                    return tile.NorthTiles();
                case EdgeDirection.NorthEast:
                    return tile.NorthEastTiles();
                case EdgeDirection.SouthEast:
                    return tile.SouthEastTiles();
                case EdgeDirection.South:
                    return tile.SouthTiles();
                case EdgeDirection.SouthWest:
                    return tile.SouthWestTiles();
                case EdgeDirection.NorthWest:
                    return tile.NorthWestTiles();
                // Reached only by an integer cast outside the six named values.
                default:
                    string message = string.Format("Direction {0} is not supported.", direction.ToString());
                    throw new HeroGameModelException(message);
            }
        }

        public static IEnumerable<ITile> EmptyNeighbors(this ITile tile, Board board)
        {
            // Uses all neighbours, not only connected ones, so a free tile across a blocked edge
            // is included.
            return tile.Neighbors().Where(tail => tail.IsEmpty(board));
        }

        public static IEnumerable<IAttackable> AttackableNeighbors(this ITile tile, Board board)
        {
            return tile.Neighbors().Where(t => t.GetContent(board) != null && t.GetContent(board) is IAttackable)
                                   .Select(t => t.GetContent(board) as IAttackable);
        }

        public static bool IsEmpty(this ITile tile, Board board)
        {
            return tile.GetContent(board) == null;
        }

        public static void AddUnit(this ITile tile, TileObject unit, Board board)
        {
            // Adding a unit to an occupied tile throws instead of replacing its content.
            if (tile.GetContent(board) == null)
            {
                tile.SetContent(board, unit);
            }
            else
            {
                string message = string.Format("Can't add Unit to {0} that has Unit already", tile);
                throw new HeroGameModelException(message);
            }
        }

        public static void Clean(this ITile tile, Board board)
        {
            if (tile == null)
            {
                System.Console.WriteLine("Tile is empty!");
            }

            tile.ClearContent(board);
        }

        public static IEnumerable<ITile> AttackableBy(this IEnumerable<ITile> tiles, TileObject unit, Board board)
        {
            // Any occupant with a different Owner counts, whether or not it is attackable.
            return tiles.Where(attackableTile => !attackableTile.IsEmpty(board) && attackableTile.GetContent(board).Owner != unit.Owner);
        }

        private static IEnumerable<ITile> TileGenerator(ITile tile, Func<ITile, ITile> fixedPoint)
        {
            // The whole ray is walked when the method is called, not during enumeration, and one
            // nested Concat is built per tile. The walk ends at the first null step, so a tile at
            // the edge yields an empty sequence.
            var neighbor = fixedPoint(tile);
            if(neighbor == null)
            {
                return Enumerable.Empty<ITile>();
            }

            return Enumerable.Repeat(neighbor, 1).Concat(TileGenerator(neighbor, fixedPoint));
        }

        public static IEnumerable<ITile> NorthTiles(this ITile tile)
        {
            return TileGenerator(tile, t => t.North());
        }

        public static IEnumerable<ITile> SouthTiles(this ITile tile)
        {
            return TileGenerator(tile, t => t.South());
        }

        public static IEnumerable<ITile> NorthWestTiles(this ITile tile)
        {
            return TileGenerator(tile, t => t.NorthWest());
        }

        public static IEnumerable<ITile> NorthEastTiles(this ITile tile)
        {
            return TileGenerator(tile, t => t.NorthEast());
        }

        public static IEnumerable<ITile> SouthWestTiles(this ITile tile)
        {
            return TileGenerator(tile, t => t.SouthWest());
        }

        public static IEnumerable<ITile> SouthEastTiles(this ITile tile)
        {
            return TileGenerator(tile, t => t.SouthEast());
        }

        public static IEnumerable<ITile> ConnectedNeighbors(this ITile tile)
        {
            // Keeps only the neighbours that pass AreSymetricallyConnected; AttackAbility uses
            // this as melee adjacency.
            return tile.Neighbors().Where(neighbor => AreSymetricallyConnected(tile, neighbor));
        }

        public static bool AreSymetricallyConnected(ITile parent, ITile child)
        {
            // Every condition must hold: both tiles movable, each tile linked to the other, and
            // the height difference within the passable limit.
            var canGo = parent.Movable && child.Movable
                        && parent.IsConnected(child) && child.IsConnected(parent)
                        && Math.Abs(child.Height - parent.Height) < MAXIMUM_PASSABLE_HEIGHT;

            return canGo;
        }

        public static IEnumerable<IEnumerable<ITile>> AllDirections(this ITile tile)
        {
            // The order matches EdgeDirection, so index i holds the ray for direction i.
            var header = new IEnumerable<ITile>[] {tile.NorthTiles(),
                                                  tile.NorthEastTiles(),
                                                  tile.SouthEastTiles(),
                                                  tile.SouthTiles(),
                                                  tile.SouthWestTiles(),
                                                  tile.NorthWestTiles()};
            return header;
        }

        public static ITile AffectedTile(this ITile tile, Board board)
        {
            // Effects are applied in turn, each to the tile the previous one returned. With no
            // effects, the tile itself comes back.
            return tile.TerrainEffects(board).Aggregate(tile, (iTile, effect) => effect.Affect(iTile));
        }
    }
}
