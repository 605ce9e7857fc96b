/*
 * UI state for the unit placement phase. It shows the placement HUD and tiles on first entry and
 * hides them, plus decimate icons and inspection selections, on exit. It remembers the last
 * accepted placement portrait in _selectedPlacementPortrait. When a tap clears decimate icons, it
 * shows them again for that unit as long as the unit still has no view. A turn change moves to the
 * human or AI turn state.
 */
using BattleLogic;
using BattleLogic.Units;
using BattleLogic.Tiles;

namespace BattleView.UIStateMachine.States
{
	public class UnitPlacementState : BaseBattleUIState
	{
		/// <summary>
		/// Set by HandleSelectedPlacementPortrait only for units whose definition has a StackSize
		/// above zero.
		/// </summary>
		IUnit _selectedPlacementPortrait;

		public UnitPlacementState (IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent) :
			base (stateMachine, executor, parent)
		{
		}

		#region BaseBattleUIState implementation

		public override void OnEntry (bool isReentry)
		{
			DebugLog.Debug ("UnitPlacementState: OnEntry({0})", isReentry);
			// On re-entry the HUD and tiles are assumed to be already visible, so they are not
			// shown again.
			if(!isReentry) {
				executor.ShowUnitPlacementHud();
				executor.ShowUnitPlacementTiles();
			}
		}

		public override void OnExit ()
		{
			DebugLog.Debug ("UnitPlacementState: OnExit()");
			executor.HideUnitPlacementHud();
			executor.HideUnitPlacementTiles();
			executor.HideDecimates();
			// Clears every player's inspected unit through the root state, so no selection carries
			// over into the turn states.
			this.RootState.DeselectInspectedUnits();
		}

		public override bool TappedOwnUnit (IUnit unit)
		{
			executor.ShowTerrainTooltip(unit.Base.CurrentTile);
			// Clears the owner's ability bar, portraits and inspection first, then shows the
			// decimate icons for the tapped unit.
			DeselectUnit(unit);
			executor.ShowDecimates(unit.Base);
			return true;
		}

		public override bool TappedOutsideBattlefield ()
		{
			// The base handler runs first. Decimates are then cleared and redrawn for the
			// remembered portrait only if that unit is not on the board yet.
			var baseResult = base.TappedOutsideBattlefield();
			executor.HideDecimates();
			if(_selectedPlacementPortrait != null && _selectedPlacementPortrait.View == null) {
				executor.ShowDecimates(_selectedPlacementPortrait.Base);
			}
			return baseResult;
		}

		public override bool TappedPortrait (IUnit unit)
		{
			// Decimate icons only appear for units owned by a human player. The base handling runs
			// either way.
			if(unit.Base != null && isPlayerHuman(unit.Base.Owner)) {
				executor.ShowDecimates(unit.Base);
			}
			return base.TappedPortrait (unit);
		}

		public override bool HandleSelectedPlacementPortrait (IUnit unit)
		{
			// Each link is null-checked, so environment units (no Definition) and units with
			// StackSize 0 return false and leave the remembered portrait unchanged.
			if(unit != null && unit.Definition != null && unit.Definition.BattleDefinition != null && unit.Definition.BattleDefinition.StackSize > 0) {
				_selectedPlacementPortrait = unit;

				if(unit.Base != null) {
					executor.ShowDecimates(unit.Base);
				}
				DeselectUnit(unit);

				return true;
			}

			return false;
		}

		public override bool TappedEnemyUnit (IUnit unit)
		{
			return base.TappedEnemyUnit(unit);
		}

		public override bool TappedEmptyTile (ITile tile)
		{
			executor.HideDecimates();

			if(_selectedPlacementPortrait != null && _selectedPlacementPortrait.View == null) {
				executor.ShowDecimates(_selectedPlacementPortrait.Base);
			}
			return base.TappedEmptyTile(tile);
		}

		public override bool TurnChanged (BaseHeroPlayer player)
		{
			// Unlike RootState.TurnChanged, this does not forward the turn change to the inspect
			// states.
			if(isPlayerHuman(player)) {
				stateMachine.GoToHumanTurn ();
			} else {
				stateMachine.GoToAITurn();
			}
			return true;
		}

		#endregion

		/// <summary>
		/// Does nothing for a unit without a Base, since the owner is needed for all three calls.
		/// </summary>
		void DeselectUnit (IUnit unit)
		{
			if(unit.Base != null) {
				executor.HideAbilityBar(unit.Base.Owner);
				executor.DeselectUnitPortraitsOfPlayer (unit.Base.Owner);
				this.RootState.DeselectInspectedUnitOf(unit.Base.Owner);
			}
		}
	}
}
