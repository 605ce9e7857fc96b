/*
 * Outlines are drawn around a set of tiles and are managed per OutlineType. Overlays are placed on
 * individual tiles per TileViewOverlay type, and they can be hidden per tile set, per type, or all
 * at once.
 */
using System.Collections.Generic;
using BattleLogic.Tiles;

namespace BattleView
{
    // The battlefield's selection marks: outlines around tiles and overlays on them.
    public interface IBattleObjectSelection
    {
        void UnselectUnit();
        void DisplayOutline(OutlineType type, IEnumerable<ITile> tilesSurroundedByOutline);
        void HideOutline(OutlineType type);
        void HideAllOutlines();
        void ShowOverlays(IEnumerable<ITile> tiles, TileViewOverlay overlayType);
        void HideOverlays(IEnumerable<ITile> tiles, TileViewOverlay overlayType);
        void DisableAllOverlaysOfType(TileViewOverlay type);
        void HideAllOverlays();
    }
}
