/*
 * Turns sets of battle tiles into view highlights: per-tile overlays toggled on tile views, and
 * outline point lists handed to a line renderer. Selection state is two unit references. Clearing
 * the selection hides each unit's ability bar and deselects its view, then wipes every overlay and
 * outline on the board. Outline points come from a clockwise walk around the tile set's boundary
 * that asks each tile view for its edge corner positions.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleExtensions.Runner;
using UnityEngine;
using BattleExtension;

namespace BattleView {
	public class Battle3DUI : IBattleObjectSelection {
		private ILineRenderer _lineRenderer;
		private IViewDataSourceDelegate _viewDelegate;
		private ITileViewSourceDelegate _tileDelegate;
		private BattleRunner _runner;
		private BattleHud _hud;
		private BaseUnit _selectedUnit;
		private BaseUnit _inspectedUnit;

		public Battle3DUI(IViewDataSourceDelegate viewDelegate, ITileViewSourceDelegate tileDelegate,
			BattleRunner runner, BattleHud hud, ILineRenderer lineRenderer) {
			_viewDelegate = viewDelegate;
			_tileDelegate = tileDelegate;
			_lineRenderer = lineRenderer;
			_runner = runner;
			_hud = hud;
		}

		/// <summary>
		/// The fields are nulled only after the overload below has deselected their views, since it
		/// reads them.
		/// </summary>
		public void UnselectUnit() {
			UnselectUnit(_selectedUnit);
			UnselectUnit(_inspectedUnit);
			HideAllOverlays();
			HideAllOutlines();

			_selectedUnit = null;
			_inspectedUnit = null;
		}

		/// <summary>
		/// A null unit does nothing, so either slot may be empty.
		/// </summary>
		private void UnselectUnit(BaseUnit unit) {
			if (unit==null) {
				return;
			}
			_hud.HideAbilityBar(unit.Owner);
			var viewInfo = _viewDelegate.GetUnitView(unit);

			DisableAllOverlaysOfType(TileViewOverlay.Control);
			HideAreaOfEffect();

			viewInfo.Deselect();
		}

		public void DisplayOutline (OutlineType type, IEnumerable<ITile> tilesSurroundedByOutline) {
			_lineRenderer.ShowOutline(type, TileOutlinePositions(tilesSurroundedByOutline));
		}

		public void HideOutline (OutlineType type) {
			_lineRenderer.HideOutline(type);
		}

		public void DisplayAreaOfEffect (IEnumerable<ITile> tiles) {
			_lineRenderer.ShowOutline(OutlineType.AreaOfEffect, TileOutlinePositions(tiles));
		}

		public void HideAreaOfEffect () {
			_lineRenderer.HideOutline(OutlineType.AreaOfEffect);
		}

		private void DisplayBattlefieldControl(IUnitVisualInfo visualInfo) {
			_lineRenderer.ShowOutline(OutlineType.AreaOfEffect, TileOutlinePositions(visualInfo.BattlefieldControlTiles));
		}

		private void DisplayZoneOfTerror(IUnitVisualInfo visualInfo) {
			_lineRenderer.ShowOutline(OutlineType.Enemy, TileOutlinePositions(visualInfo.ZoneOfTerror));
		}

		public void ShowOverlays(IEnumerable<ITile> tiles, TileViewOverlay overlayType)
		{
			foreach (var tile in tiles)
			{
				var tileView = _tileDelegate.GetTileView(tile);
				tileView.ActivateOverlay(overlayType, true);

			}
		}

		public void HideOverlays(IEnumerable<ITile> tiles, TileViewOverlay overlayType)
		{
			foreach (var tile in tiles)
			{
				var tileView = _tileDelegate.GetTileView(tile);
				tileView.ActivateOverlay(overlayType, false);
			}
		}

		public void DisableAllOverlaysOfType (TileViewOverlay type) {
			foreach (var tile in _runner.GetTiles()) {
				var tileView = _tileDelegate.GetTileView(tile);
				tileView.ActivateOverlay(type, false);
			}
		}

		public void HideAllOverlays () {
			foreach (var tile in _runner.GetTiles()) {
				var tileView = _tileDelegate.GetTileView(tile);
				tileView.DeactivateOverlays();
			}
		}

		public void HideAllOutlines () {
			// Hides the OutlineType values 0, 1 and 2.
			for (int i = 0; i < 3; i++) {
				_lineRenderer.HideOutline((OutlineType)i);
			}
		}

		/// <summary>
		/// Duplicates collapse in the set, and empty input returns an empty list. The walk starts
		/// from the set member farthest along the north line from an arbitrary tile, or from that
		/// tile itself. It then records the corner of each edge in turn while turning clockwise. A
		/// lone tile yields North, East, South and West corners plus North again to close the
		/// shape.
		/// </summary>
		List<Vector3> TileOutlinePositions(IEnumerable<ITile> tilesEnumerable) {
			var tiles = new HashSet<ITile>(tilesEnumerable);
			var positions = new List<Vector3>();
			if (tiles.Count == 0) {
				return positions;
			}
			var initialTile = tiles.First();
			var direction = ITileHelpers.EdgeDirection.North;
			var initialDirection = direction;
			var tile = ITileHelpers
				.NeighboursInDirection(initialTile, direction)
				.LastOrDefault(t => tiles.Contains(t));
			if (tile != null) {
				initialTile = tile;
			} else {
				tile = initialTile;
			}
			do {
				positions.Add(GetCornerPositionOfTileEdgeClockwise(tile, direction));
				direction = direction.Clockwise();
				var nextTile = ITileHelpers.NeighboursInDirection(tile, direction).FirstOrDefault();
				// A missing neighbour (null) is never in the set, so the walk keeps turning on the
				// current tile.
				if (tiles.Contains(nextTile)) {
					// After stepping onto the neighbour, the walk faces back toward the tile it
					// left, turned once clockwise, and continues along the new tile's edges.
					direction = direction.Opposite().Clockwise();
					// At a height change an extra corner is added so the line climbs or drops
					// between levels.
					if (nextTile.Height != tile.Height) {
						positions.Add(GetCornerPositionOfTileEdgeCounterClockwise(nextTile, direction));
					}
					tile = nextTile;
				}
			} while (tile != initialTile || direction != initialDirection);
			// Repeats the first corner to close the loop.
			positions.Add(GetCornerPositionOfTileEdgeClockwise(tile, direction));

			return positions;
		}

		/// <summary>
		/// Corner positions come from the tile view in absolute world space.
		/// </summary>
		Vector3 GetCornerPositionOfTileEdgeClockwise(ITile tile, ITileHelpers.EdgeDirection edge) {
			TileView tileView = _tileDelegate.GetTileView(tile);
			return tileView.AbsoluteCornerPositionOfEdgeClockwise(edge);
		}

		Vector3 GetCornerPositionOfTileEdgeCounterClockwise(ITile tile, ITileHelpers.EdgeDirection edge) {
			TileView tileView = _tileDelegate.GetTileView(tile);
			return tileView.AbsoluteCornerPositionOfEdgeCounterClockwise(edge);
		}
	}
}
