/*
 * Builds the runtime tile for one board cell from the board definition, picking the tile class and
 * its two flags from the cell's type. Every tile gets the shared position grid, its coordinates,
 * the cell's height and bonus, the configured high-ground bonus and the caller's offset. The
 * constructor fixes the board, config and battle state for all later GetTile calls.
 */
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleLogic;
using BattleLogic.Tiles;

namespace BattleExtension.Factories
{
    public class TileFactory : ITileFactory
    {
        /// <summary>
        /// Used only by village tiles, the one kind built with the battle state.
        /// </summary>
        private HeroBattleState state;
        private IBoardDefinition board;
        private IBattleConfig gameConfig;

        public TileFactory(IBoardDefinition _board, IBattleConfig _gameConfig, HeroBattleState _state)
        {
            state = _state;
            board = _board;
            gameConfig = _gameConfig;
        }

        /// <summary>
        /// Returns null when the cell's type matches none of the cases below, so a caller gets no
        /// tile for that cell.
        /// </summary>
        public ITile GetTile(ITile[,] Positions, int X, int Y, int offset)
        {
            ITileDefinition tile = board.Tiles[X, Y];
            ITile targetTile = null;

            switch (tile.Type)
            {
                case TileTypes.Empty:
                    // Empty is the only type whose first flag is false. Swamp is the only type
                    // whose second flag is true.
                    targetTile = new Tile(Positions, X, Y, TileType.Empty, false, false, tile.Height, tile.Bonus, gameConfig.TileHighGroundBonus, offset);
                    break;
                case TileTypes.Default:
                    targetTile = new Tile(Positions, X, Y, TileType.Plain, true, false, tile.Height, tile.Bonus, gameConfig.TileHighGroundBonus, offset);
                    break;
                case TileTypes.Village:
                    // Village tiles take their arguments in a different order from Tile, with
                    // offset before the battle state and the bonuses.
                    targetTile = new VillageTile(Positions, X, Y, TileType.Village, tile.Height, offset, state, tile.Bonus, gameConfig.TileHighGroundBonus);
                    break;
                case TileTypes.Swamp:
                    targetTile = new Tile(Positions, X, Y, TileType.Swamp, true, true, tile.Height, tile.Bonus, gameConfig.TileHighGroundBonus, offset);
                    break;
                case TileTypes.Forest:
                    targetTile = new Tile(Positions, X, Y, TileType.Forest, true, false, tile.Height, tile.Bonus, gameConfig.TileHighGroundBonus, offset);
                    break;
                case TileTypes.Bridge:
                    targetTile = new Tile(Positions, X, Y, TileType.Bridge, true, false, tile.Height, tile.Bonus, gameConfig.TileHighGroundBonus, offset);
                    break;
                case TileTypes.Tower:
                    targetTile = new Tile(Positions, X, Y, TileType.Tower, true, false, tile.Height, tile.Bonus, gameConfig.TileHighGroundBonus, offset);
                    break;           
            }

            return targetTile;
        }
    }
}
