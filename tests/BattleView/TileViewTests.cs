using System;
using System.Collections.Generic;
using System.Linq;
using BattleExtension.Enumerations;
using BattleLogic.Tiles;
using BattleView;
using Tests.BattleLogic;
using UnityEngine;
using Xunit;

namespace Tests.BattleView
{
    // The battle's tile views as BoardView makes them: TileViewFactory puts a Tile3dView on each tile's collision
    // object of the map scene, with a copy of each overlay prototype (BattleRunnerPrototypes.DefaultOverlays).
    public class TileViewTests
    {
        static List<GameObject> Overlays(GameObject tile)
        {
            return Enumerable.Range(0, tile.transform.childCount).Select(i => tile.transform.GetChild(i).gameObject).ToList();
        }

        [Fact]
        public void TileViewsShowTheirOverlaysAndOutlineTheirTile()
        {
            var battle = new Battle(PlayerTypes.Human, PlayerTypes.FastGreedyAI);
            var overlayPrototypes = Enum.GetValues(typeof(TileViewOverlay)).Cast<TileViewOverlay>()
                .ToDictionary(type => type, type => new GameObject("TileViewTests_" + type));
            var factory = new TileViewFactory();

            var tiles = battle.State.Board.Tiles().ToList();
            var views = new Dictionary<ITile, TileView>();
            foreach (var tile in tiles)
            {
                var collision = new GameObject("Collision_" + tile.X + "_" + tile.Y);
                collision.transform.position = new Vector3(tile.X, 0f, tile.Y);
                views[tile] = factory.BuildView(tile, collision, views.Count, overlayPrototypes, battle.Definition.Board.Tiles[tile.X, tile.Y]);
            }

            foreach (var pair in views)
            {
                var handle = pair.Value.GetTransform().GetComponent<Tile3dView>();
                Assert.Equal(new[] { pair.Key.X, pair.Key.Y }, new[] { handle.X, handle.Y });
                Assert.Equal(overlayPrototypes.Count, Overlays(handle.gameObject).Count);
                Assert.DoesNotContain(Overlays(handle.gameObject), o => o.activeSelf);
            }

            var moveTo = views[tiles[tiles.Count / 2]];
            moveTo.ActivateOverlay(TileViewOverlay.Moveable, true);
            var shown = Overlays(moveTo.GetTransform().gameObject).Where(o => o.activeSelf).ToList();
            Assert.Single(shown);
            Assert.StartsWith("TileViewTests_Moveable", shown[0].name);
            moveTo.DeactivateOverlays();
            Assert.DoesNotContain(Overlays(moveTo.GetTransform().gameObject), o => o.activeSelf);

            // The outline around tiles (Battle3DUI.DisplayOutline) goes from edge to edge along the hexagon: each
            // edge's clockwise corner is an edge's length from the tile's centre and from the next edge's.
            var edges = Enum.GetValues(typeof(ITileHelpers.EdgeDirection)).Cast<ITileHelpers.EdgeDirection>().ToList();
            for (int i = 0; i < edges.Count; i++)
            {
                var corner = moveTo.AbsoluteCornerPositionOfEdgeClockwise(edges[i]);
                var next = moveTo.AbsoluteCornerPositionOfEdgeClockwise(edges[(i + 1) % edges.Count]);
                Assert.Equal(Tile3dView.EDGE_LENGTH, Vector3.Distance(corner, moveTo.Position()), 3);
                Assert.Equal(Tile3dView.EDGE_LENGTH, Vector3.Distance(corner, next), 3);
            }
        }
    }
}
