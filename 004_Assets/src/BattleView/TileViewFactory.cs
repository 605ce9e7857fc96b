/*
 * Builds a TileView by attaching a Tile3dView component to the tile's mesh, copying the tile
 * coordinates onto it and registering every overlay prototype. It then wraps the component
 * together with the logic tile and its definition.
 */
namespace BattleView
{
    using System.Collections.Generic;
    using BattleLogic.Tiles;
    using UnityEngine;
    using BattleExtension.Configuration;

    public class TileViewFactory : ITileViewFactory
    {
        public TileView BuildView (ITile tile, GameObject mesh, int tileIndex, Dictionary<TileViewOverlay, GameObject> overlayPrototypes, ITileDefinition tileDef)
        {
            // Add Handle
            Tile3dView handle = mesh.AddComponent<Tile3dView>();

            // Coordinates
            handle.X = tile.X;
            handle.Y = tile.Y;

            // Add Overlays
            foreach (KeyValuePair<TileViewOverlay, GameObject> overlay in overlayPrototypes)
            {
                // Each overlay type gets its prototype object registered on the new component.
                handle.AddOverlay(overlay.Key, overlay.Value);
            }

            // Create everything
            TileView view = new TileView(tileIndex.ToString(), tile, handle, tileDef);

            return view;
        }
    }
}
