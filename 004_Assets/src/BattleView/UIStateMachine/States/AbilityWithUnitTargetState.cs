/*
 * Drives the battle UI while the selected unit aims an active ability at other units from the tile
 * it stands on. On entry it counts the ability's predicted targets. When an active, non-attack
 * ability has none, it swaps the ability for the unit's AttackAbility and tells the player why. It
 * then draws damage predictions, target overlays and movement tiles. A tapped enemy is attacked if
 * it is a valid target; otherwise the player gets feedback text. A tapped reachable tile, or a
 * move still pending, hands control to PendingMovementState.
 */
namespace BattleView.UIStateMachine.States
{
	using System.Linq;

	using BattleLogic;
	using BattleLogic.Abilities;
	using BattleLogic.Tiles;
	using BattleLogic.Units;

	using BattleView;
	using BattleView.UIStateMachine;
	using System;

	public class AbilityWithUnitTargetState : BaseBattleUIState
	{
		private IUnit selectedUnit;
		public AbilityWithUnitTargetState (IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent)  : base (stateMachine, executor, parent)
		{
		}

		public void Setup(IUnit unit)
		{
			selectedUnit = unit;
		}

		public override void OnEntry(bool isReentry)
		{
			// Passive abilities count as zero targets. Count() enumerates the whole prediction
			// sequence.
			var possibleAttackTargetsCount = selectedUnit.View.GetCurrentAbility() is IActiveAbility ? selectedUnit.VisualInfo.GetCombinedDamagePredictionTargets((IActiveAbility)selectedUnit.View.GetCurrentAbility()).Count() : 0;

			// This is captured before the possible swap below, so the no-target message later
			// still describes the ability the player picked.
			var currentAbility = selectedUnit.View.GetCurrentAbility();

			// Example: a chosen active ability with 0 predicted targets is replaced by the attack.
			// An AttackAbility or a passive ability is left as it is.
			if(possibleAttackTargetsCount == 0 && currentAbility is IActiveAbility && !(currentAbility is AttackAbility))
			{
				selectedUnit.View.SetCurrentAbility(selectedUnit.Base.Abilities.Find( ab => ab is AttackAbility ));
				executor.ShowAbilityBar(selectedUnit, true);
			}
			DebugLog.Debug("AbilityWithUnitTargetState: OnEntry({0})", isReentry);
			// On reentry the previous predictions and confirm overlays are still drawn, so they
			// are cleared before being redrawn.
			if (isReentry)
			{
				executor.HideDamagePredictions();
				HideAbilityTargets(TileViewOverlay.InteractableConfirm);
			}
			if(selectedUnit.View.GetCurrentAbility() is IActiveAbility)
			{
				executor.ShowDamagePredictions(selectedUnit.Base, selectedUnit.Base.CurrentTile, selectedUnit.View.GetCurrentAbility() as IActiveAbility);
			}
			else
			{
				DebugLog.Debug("AbilityWithUnitTargetState: Passive ability. hiding InteractableConfirm", isReentry);
				HideAbilityTargets(TileViewOverlay.InteractableConfirm);
				return;
			}
			ShowCurrentAbilityTargets(selectedUnit, selectedUnit.Base.CurrentTile, TileViewOverlay.InteractableConfirm);
			ShowMovementTiles(selectedUnit, null);
			// Both checks use the captured ability, so the message still appears after the swap to
			// the attack.
			if(possibleAttackTargetsCount == 0 && !(currentAbility is AttackAbility))
			{
				// Let the player know no targets are in range
				if(currentAbility is DeviousStrikeAbility || currentAbility is WeaknessAbility)
				{
					BattleInfoText.Generators.AddRuleToQueue("No_Targets_Eligible", selectedUnit.View.BITQueue);
				}
				else
				{
					BattleInfoText.Generators.AddRuleToQueue("No_Targets_In_Range", selectedUnit.View.BITQueue);
				}
				selectedUnit.View.StartQueue();
			}
			// A pending tile on a unit that has not moved sends the player straight back to the
			// move preview.
			if(selectedUnit.View.PendingMovementTile != null && !selectedUnit.View.HasMoved())
			{
				stateMachine.GoToPendingMovementState(selectedUnit);
			}
		}

		public override void OnExit()
		{
			DebugLog.Debug("AbilityWithUnitTargetState: OnExit()");
			executor.HideDamagePredictions();
			HideAbilityTargets(TileViewOverlay.InteractableConfirm);
			HideMovementTiles();
		}

		public override bool TappedEnvironmentUnit(IUnit unit)
		{
			return TappedEnemyUnit(unit);
		}

		public override bool TappedEnemyUnit(IUnit enemy)
		{
			executor.ShowTerrainTooltip(enemy.Base.CurrentTile);

			// Target validity is judged from the tile the unit stands on now, since no move is
			// pending in this state.
			bool isTarget = isEnemyATarget(selectedUnit, selectedUnit.Base.CurrentTile, enemy);
			if (isTarget)
			{
				var unit = selectedUnit;
				executor.AttackTarget(unit, enemy.Base.CurrentTile);
				UnitActionsFinished();
				return true;
			}
			var invalidAction = GetInvalidAction(selectedUnit, selectedUnit.Base.CurrentTile, enemy.Base.CurrentTile, selectedUnit.View.GetCurrentAbility());
			if(invalidAction != null)
			{
				// Locked feedback is shown above the tapped enemy. Every other reason is shown
				// above the acting unit.
				if(invalidAction.Reason == InvalidActionType.Locked)
				{
					BattleInfoText.Generators.AddInvalidActionRuleToQueue(invalidAction.Reason, enemy.View.BITQueue);
					enemy.View.StartQueue();
				}
				else
				{
					BattleInfoText.Generators.AddInvalidActionRuleToQueue(invalidAction.Reason, selectedUnit.View.BITQueue);
					selectedUnit.View.StartQueue();
				}
			}
			else
			{
				// No invalid action means the target is acceptable in principle but out of reach
				// from here.
				BattleInfoText.Generators.AddRuleToQueue("Battle_Feedback_MoveToReachEnemy", enemy.View.BITQueue);
				enemy.View.StartQueue();
			}
			// The base handler still runs after the feedback, so parent states can also react to
			// the tap.
			return base.TappedEnemyUnit(enemy);
		}

		public override bool TappedEmptyTile(ITile tile)
		{
			executor.ShowTerrainTooltip(tile);
			executor.HideInfoPopups();
			// Only tiles in the unit's movement set start a move preview. Other tiles fall through
			// to the base handler.
			if (selectedUnit.VisualInfo.MovementTiles.Contains(tile))
			{
				selectedUnit.View.PendingMovementTile = tile;
				stateMachine.GoToPendingMovementState(selectedUnit);
				return true;
			}
			return base.TappedEmptyTile(tile);
		}

		private void HideAbilityTargets(TileViewOverlay overlay)
		{
			executor.HideAllOverlaysOfType(overlay);
		}
	}
}
