/*
 * Builds the tile at x, y with an offset, given the whole Positions grid.
 */
using BattleLogic.Tiles;

namespace BattleLogic {
    public interface ITileFactory {
        ITile GetTile(ITile[,] Positions, int x, int y, int offset);
    }
}
