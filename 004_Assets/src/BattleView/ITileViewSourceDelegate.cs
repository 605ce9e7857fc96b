/*
 * Resolves the TileView that shows a given logic tile.
 */
using BattleLogic.Tiles;

namespace BattleView
{
    public interface ITileViewSourceDelegate
    {
        TileView GetTileView(ITile tile);
    }
}
