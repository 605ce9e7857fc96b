/*
 * Previews a move of the selected unit to its pending tile. The preview shows damage predictions
 * and ability targets as if the unit already stood there. Tapping the pending tile again performs
 * the move, then either ends the unit's actions or continues in AbilityWithUnitTargetState if an
 * action remains. Tapping another reachable tile moves the preview. Tapping an enemy that is a
 * target from the pending tile commits a combined move and attack. prevSelectedMovmentTile tracks
 * the drawn marker for cleanup on reentry and exit.
 */
namespace BattleView.UIStateMachine.States
{
	using System.Linq;

	using BattleLogic;
	using BattleLogic.Abilities;
	using BattleLogic.Tiles;
	using BattleLogic.Units;

	using BattleExtension;	
	using BattleView;
	using System;

	public class PendingMovementState : BaseBattleUIState
	{
		private IUnit selectedUnit;
		private ITile prevSelectedMovmentTile;

		public PendingMovementState (IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent) : base (stateMachine, executor, parent)
		{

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
				HideAbilityTargets(TileViewOverlay.InteractableConfirm);
				executor.HideOverlays(new []{prevSelectedMovmentTile}, TileViewOverlay.TileTarget);
				prevSelectedMovmentTile = null;
			}
			// Movement tiles are hidden even when no marker was recorded, for example after an
			// early return for a passive ability.
			HideMovementTiles();
		}

		public override void OnEntry(bool isReentry)
		{
			if(isReentry)
			{
				DeselectPreviousMovementTile();
			}
			DebugLog.Debug("PendingMovementState: OnEntry({0})", isReentry);
			if(selectedUnit.View.GetCurrentAbility() is IActiveAbility)
			{
				executor.ShowDamagePredictions(selectedUnit.Base, selectedUnit.View.PendingMovementTile, selectedUnit.View.GetCurrentAbility() as IActiveAbility);
			}
			else
			{
				DebugLog.Debug("PendingMovementState: Passive ability. hiding InteractableConfirm", isReentry);
				HideAbilityTargets(TileViewOverlay.InteractableConfirm);
				// This return skips the marker and does not record prevSelectedMovmentTile. Only
				// the movement tiles are hidden afterwards.
				return;
			}

			ShowCurrentAbilityTargets(selectedUnit, selectedUnit.View.PendingMovementTile, TileViewOverlay.InteractableConfirm);
			ShowMovementTiles(selectedUnit, selectedUnit.View.PendingMovementTile);
			executor.ShowOverlays(new []{selectedUnit.View.PendingMovementTile}, TileViewOverlay.TileTarget);
			prevSelectedMovmentTile = selectedUnit.View.PendingMovementTile;
		}

		public override void OnExit()
		{
			DebugLog.Debug("PendingMovementState: OnExit()");
			DeselectPreviousMovementTile();
		}

		private void HideAbilityTargets(TileViewOverlay overlay)
		{
			executor.HideAllOverlaysOfType(overlay);
		}

		public override bool TappedOwnUnit (IUnit unit)
		{
			// Cancels the pending move and selects the tapped unit, whether or not it is the same
			// unit.
			selectedUnit.View.PendingMovementTile = null;
			stateMachine.GoToControlSelectedUnitState(unit);

			return true;
		}

		public override bool TappedEmptyTile(ITile tile)
		{
			executor.ShowTerrainTooltip(tile);
			executor.HideInfoPopups();
			if (tile == selectedUnit.View.PendingMovementTile)
			{
				// The tile is copied because the pending value is cleared before the move.
				var movementTile = selectedUnit.View.PendingMovementTile;

				// This must be cleared first. Otherwise AbilityWithUnitTargetState's entry could
				// see a pending tile on a unit that has not moved and send control back here.
				selectedUnit.View.PendingMovementTile = null;
				HideMovementTiles();
				executor.HideOutline(OutlineType.AreaOfEffect);
				// The control outline is redrawn from the unit's visual info in place of the
				// preview's area outline.
				executor.ShowOutline(selectedUnit.VisualInfo.BattlefieldControlTiles, OutlineType.AreaOfEffect);

				executor.Move(selectedUnit, movementTile);

				// After moving, a unit with an action left stays selected for targeting. Otherwise
				// its turn actions end.
				if(!UnitCanDoAction(selectedUnit))
				{
					UnitActionsFinished();
				}
				else
				{
					stateMachine.GoToAbilityWithUnitTargetState(selectedUnit);
				}
				return true;
			}
			if (selectedUnit.VisualInfo.MovementTiles.Contains(tile))
			{
				selectedUnit.View.PendingMovementTile = tile;
				stateMachine.GoToPendingMovementState(selectedUnit);
				return true;
			}
			return base.TappedEmptyTile(tile);
		}

		public override bool TappedEnvironmentUnit(IUnit unit)
		{
			return TappedEnemyUnit(unit);
		}

		public override bool TappedEnemyUnit(IUnit enemy)
		{
			executor.ShowTerrainTooltip(enemy.Base.CurrentTile);

			// Unlike the unit-target state, validity here is checked from the pending tile, so an
			// enemy reachable only after the move still counts.
			bool isTarget = isEnemyATarget(selectedUnit, selectedUnit.View.PendingMovementTile, enemy);
			if (isTarget)
			{
				var unit = selectedUnit;
				var moveTile = selectedUnit.View.PendingMovementTile;
				executor.MoveAttack(unit, moveTile, enemy.Base.CurrentTile);
				UnitActionsFinished();
				return true;
			}
			var invalidAction = GetInvalidAction(selectedUnit, selectedUnit.Base.CurrentTile, enemy.Base.CurrentTile, selectedUnit.View.GetCurrentAbility());
			if(invalidAction != null)
			{
				// In this state every invalid-action reason, Locked included, is shown above the
				// selected unit.
				BattleInfoText.Generators.AddInvalidActionRuleToQueue(invalidAction.Reason, selectedUnit.View.BITQueue);
				selectedUnit.View.StartQueue();
			}
			else
			{
				BattleInfoText.Generators.AddRuleToQueue("Battle_Feedback_MoveToReachEnemy", enemy.View.BITQueue);
				enemy.View.StartQueue();
			}
			return base.TappedEnemyUnit(enemy);
		}
	}
}
