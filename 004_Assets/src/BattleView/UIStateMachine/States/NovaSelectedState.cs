/*
 * Previews and fires area abilities centred on a pending tile, for Nova and
 * FuriousWhirlwindAbility. Entry centres the preview on the pending tile, or on the unit's own
 * tile when none is set. It then draws damage predictions, the affected area, targets, movement
 * tiles and a marker on the centre. prevSelectedMovmentTile remembers the drawn centre so reentry
 * and exit can clear it. Tapping another reachable tile recentres the preview by reentering.
 * Tapping the centre again commits a move-and-attack there. Re-tapping the ability while centred
 * on the unit's own tile fires without moving. Enemy and environment taps count as taps on their
 * tiles.
 */
namespace BattleView.UIStateMachine.States
{
	using System.Collections.Generic;
	using System.Linq;

	using BattleLogic;
	using BattleLogic.Abilities;
	using BattleLogic.Tiles;
	using BattleLogic.Units;

	using BattleExtension;
	using BattleView;
	using System;

	public class NovaSelectedState : BaseBattleUIState
	{
		private IUnit selectedUnit;
		private ITile prevSelectedMovmentTile;
		private Board board;

		/// <summary>
		/// The board is needed only to compute Nova's affected tiles.
		/// </summary>
		public NovaSelectedState (IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent, Board board) : base (stateMachine, executor, parent)
		{
			this.board = board;
		}

		public void Setup(IUnit unit)
		{
			selectedUnit = unit;
		}

		private void DeselectPreviousMovementTile()
		{
			if (prevSelectedMovmentTile != null)
			{
				executor.HideDamagePredictions();
				executor.HideOutline(OutlineType.AreaOfEffect);
				HideAbilityTargets(TileViewOverlay.InteractableConfirm);
				executor.HideOverlays(new []{prevSelectedMovmentTile}, TileViewOverlay.TileTarget);
				prevSelectedMovmentTile = null;
			}
		}

		public override void OnEntry(bool isReentry)
		{
			if(isReentry)
			{
				DeselectPreviousMovementTile();
			}
			DebugLog.Debug("NovaSelectedState: OnEntry({0})", isReentry);
			// Defaulting to the current tile lets the ability be previewed without moving. OnExit
			// undoes only this default.
			if(selectedUnit.View.PendingMovementTile == null)
			{
				selectedUnit.View.PendingMovementTile = selectedUnit.Base.CurrentTile;
			}
			if(selectedUnit.View.GetCurrentAbility() is IActiveAbility)
			{
				executor.ShowDamagePredictions(selectedUnit.Base, selectedUnit.View.PendingMovementTile, selectedUnit.View.GetCurrentAbility() as IActiveAbility);
			}
			// Stays null when the current ability is neither Nova nor FuriousWhirlwindAbility.
			IEnumerable<ITile> affectedTiles = null;
			if(selectedUnit.View.GetCurrentAbility() is Nova)
			{
				affectedTiles = (selectedUnit.View.GetCurrentAbility() as Nova).AffectedTiles(selectedUnit.View.PendingMovementTile, board);
			}
			else if (selectedUnit.View.GetCurrentAbility() is FuriousWhirlwindAbility)
			{
				affectedTiles = selectedUnit.View.PendingMovementTile.Neighbors();
			}
			executor.ShowOutline(affectedTiles, OutlineType.AreaOfEffect);

			ShowCurrentAbilityTargets(selectedUnit, selectedUnit.View.PendingMovementTile, TileViewOverlay.InteractableConfirm);
			ShowMovementTiles(selectedUnit, selectedUnit.View.PendingMovementTile);
			executor.ShowOverlays(new []{selectedUnit.View.PendingMovementTile}, TileViewOverlay.TileTarget);
			// Recorded so the next reentry or exit knows a preview is drawn and must be removed.
			prevSelectedMovmentTile = selectedUnit.View.PendingMovementTile;
		}

		public override void OnExit()
		{
			DebugLog.Debug("NovaSelectedState: OnExit()");
			DeselectPreviousMovementTile();
			HideMovementTiles();
			// A tile the player picked stays pending after exit. Only the self-tile default is
			// cleared.
			if(selectedUnit.View.PendingMovementTile == selectedUnit.Base.CurrentTile)
			{
				selectedUnit.View.PendingMovementTile = null;
			}
		}

		private void HideAbilityTargets(TileViewOverlay overlay)
		{
			executor.HideAllOverlaysOfType(overlay);
		}

		public override bool TappedOwnUnit (IUnit unit)
		{
			if(unit.Base == selectedUnit.Base)
			{
				// Example: the centre is on a distant tile and the player taps their own unit. The
				// pending tile is cleared, so reentry recentres it on the unit's current tile.
				selectedUnit.View.PendingMovementTile = null;
				stateMachine.GoToNovaSelectedState(selectedUnit);
				return true;
			}
			return base.TappedOwnUnit(unit);
		}

		public override bool TappedEmptyTile(ITile tile)
		{
			executor.ShowTerrainTooltip(tile);
			executor.HideInfoPopups();
			if (tile == selectedUnit.View.PendingMovementTile)
			{
				var unit = selectedUnit;
				// The unit moves to the tapped tile and the area attack is centred on that same
				// tile.
				executor.MoveAttack(unit, tile, tile);
				
				UnitActionsFinished();

				return true;
			}
			if (selectedUnit.VisualInfo.MovementTiles.Contains(tile))
			{
				selectedUnit.View.PendingMovementTile = tile;
				stateMachine.GoToNovaSelectedState(selectedUnit);
				return true;
			}
			return base.TappedEmptyTile(tile);
		}

		public override bool TappedEnemyUnit(IUnit enemy) {
			// Tapping an enemy or an environment unit is treated as tapping its tile. That tile
			// can only become the centre if it is in the movement set.
			return TappedEmptyTile(enemy.Base.CurrentTile);
		}

		public override bool TappedEnvironmentUnit(IUnit unit)
		{
			return TappedEmptyTile(unit.Base.CurrentTile);
		}

		public override bool TappedAbility(IAbility ability)
		{
			// Example: with Nova previewed on the unit's own tile, tapping Nova again attacks in
			// place. Tapping it while centred elsewhere goes to the base handler.
			if (selectedUnit.View.GetCurrentAbility() == ability && selectedUnit.View.PendingMovementTile == selectedUnit.Base.CurrentTile)
			{
				var unit = selectedUnit;
				executor.AttackTarget(unit, selectedUnit.Base.CurrentTile);
				UnitActionsFinished();
				return true;
			}
			return base.TappedAbility(ability);
		}
	}
}
