using System.Collections.Generic;
using BattleExtension.Configuration;
using BattleLogic.Tiles;
using UnityEngine;

namespace BattleView
{
    // Builds the view of a tile from its mesh, with the overlays it can show.
    public interface ITileViewFactory
    {
        /// <summary>
        /// overlayPrototypes gives, for each overlay type, the object the tile view can show for
        /// it.
        /// </summary>
        TileView BuildView(ITile tile, GameObject mesh, int tileIndex, Dictionary<TileViewOverlay, GameObject> overlayPrototypes, ITileDefinition tileDef);
    }
}
