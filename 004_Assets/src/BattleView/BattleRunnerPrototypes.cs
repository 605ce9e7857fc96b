/*
 * Holds prefab references assigned in the Unity inspector for the battle view: stack-size and
 * prediction widgets, base plates, tile overlays and a line renderer. DefaultOverlays builds a
 * dictionary that maps each TileViewOverlay kind to its prefab, and SpawnOverlayForPlayer picks a
 * spawn overlay by player index.
 */
using System.Collections.Generic;
using BattleView.StackSize;
using UnityEngine;

namespace BattleView
{
	public class BattleRunnerPrototypes : MonoBehaviour
	{
		public UnitViewStackSize UnitViewStackSizePrototype;
		public UnitViewPrediction UnitViewPredictionsPrototype;
		public List<GameObject> BasePlatesDefault;
		public List<GameObject> BasePlatesSelected;
		public List<GameObject> SpawnOverlayTilePrefab;
		public GameObject TileTargetOverlayPrefab;
		public GameObject MoveableOverlayTilePrefab;
		public GameObject InteractableOverlayTilePrefab;
		public GameObject InteractConfirmationOverlayTilePrefab;
		public GameObject ControlOverlayTilePrefab;
		public GameObject TerrorOverlayTilePrefab;
		public GameObject ExtendedMovementOverlayTilePrefab;
		public GameObject CastFriendlyOverlayTilePrefab;
		public LineRendererController LineRenderer;

		/// <summary>
		/// Builds a new dictionary on every call, so a caller can change it without affecting other
		/// callers. Spawn overlays are not included, because they vary per player.
		/// </summary>
		public Dictionary<TileViewOverlay, GameObject> DefaultOverlays()
		{
			Dictionary<TileViewOverlay, GameObject> defaultOverlays = new Dictionary<TileViewOverlay, GameObject>();
			defaultOverlays.Add(TileViewOverlay.Moveable, MoveableOverlayTilePrefab);
			defaultOverlays.Add(TileViewOverlay.Interactable, InteractableOverlayTilePrefab);
			defaultOverlays.Add(TileViewOverlay.InteractableConfirm, InteractConfirmationOverlayTilePrefab);
			defaultOverlays.Add(TileViewOverlay.TileTarget, TileTargetOverlayPrefab);
			defaultOverlays.Add(TileViewOverlay.Control, ControlOverlayTilePrefab);
			defaultOverlays.Add(TileViewOverlay.Terror, TerrorOverlayTilePrefab);
			defaultOverlays.Add(TileViewOverlay.ExtendedMovement, ExtendedMovementOverlayTilePrefab);
			defaultOverlays.Add(TileViewOverlay.CastFriendly, CastFriendlyOverlayTilePrefab);
			return defaultOverlays;
		}

		/// <summary>
		/// Indexes the list directly, so playerIndex must be in range; with two prefabs only 0 or 1
		/// work, and any other index throws.
		/// </summary>
		public GameObject SpawnOverlayForPlayer(int playerIndex)
		{
			return SpawnOverlayTilePrefab[playerIndex];
		}
	}
}
