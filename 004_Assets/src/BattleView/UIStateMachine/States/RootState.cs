/*
 * Top-level battle UI state that decides, on entry, whether the game goes to unit placement, a
 * human turn or an AI turn, and then handles taps by passing them to one InspectUnitState per
 * player. The constructor builds that map by resolving each player definition through
 * battleRunnerView.GetPlayer. Taps tied to a unit show the terrain tooltip and go to the owner's
 * inspect state. Taps not tied to a unit go to every inspect state. Child states such as
 * UnitPlacementState call back into it to clear selections.
 */
using System.Collections.Generic;
using System.Linq;
using BattleExtension;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleLogic;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleView.UIStateMachine.States
{
	public class RootState : BaseBattleUIState
	{
		/// <summary>
		/// Keyed by player. TappedOwnUnit, TappedPortrait and DeselectInspectedUnitOf index it
		/// directly and throw KeyNotFoundException for an unknown owner, while TappedEnemyUnit
		/// checks ContainsKey first.
		/// </summary>
		protected Dictionary<BaseHeroPlayer, InspectUnitState> inspectUnitsStates = new Dictionary<BaseHeroPlayer, InspectUnitState> ();
		IBattleRunnerView battleRunnerView;
		IBattleDefinition battleDefinition;

		public RootState (IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent, IBattleRunnerView battleRunnerView, IBattleDefinition battleDefinition) :
			base (stateMachine, executor, parent)
		{
			this.battleDefinition = battleDefinition;
			this.battleRunnerView = battleRunnerView;

			// Select is lazy, so GetPlayer runs inside the loop below. If two definitions resolve
			// to the same player, Add throws ArgumentException.
			IEnumerable<BaseHeroPlayer> players = battleDefinition.Players.Select(playerDef => battleRunnerView.GetPlayer(playerDef));
			foreach(var player in players) {
				var inspectUnitState = new InspectUnitState(stateMachine, executor, null);
				this.inspectUnitsStates.Add(player, inspectUnitState);
			}
		}

		#region BaseBattleUIState implementation

		public override void OnEntry (bool isReentry)
		{
			DebugLog.Debug ("RootState: OnEntry({0})", isReentry);
			// Placement is checked before turn ownership, so a battle with any setup phase always
			// starts in placement.
			if (this.isPlacementEnabled) {
				stateMachine.GoToUnitPlacement ();
			} else if(isCurrentPlayerHuman) {
				stateMachine.GoToHumanTurn ();
			} else {
				stateMachine.GoToAITurn ();
			}
		}

		public override void OnExit ()
		{
			DebugLog.Debug ("RootState: OnExit()");
		}

		#endregion

		public void DeselectInspectedUnitOf(BaseHeroPlayer player)
		{
			inspectUnitsStates[player].DeselectInspectedUnit();
		}

		public void DeselectInspectedUnits() {
			foreach(var inspectedUnitState in inspectUnitsStates.Values) {
				inspectedUnitState.DeselectInspectedUnit();
			}
		}
		#region BaseBattleUIState implementation

		public override bool TappedOwnUnit (IUnit unit)
		{
			executor.ShowTerrainTooltip(unit.Base.CurrentTile);
			return inspectUnitsStates[unit.Base.Owner].TappedOwnUnit(unit);
		}

		public override bool TappedEmptyTile (ITile tile)
		{
			executor.ShowTerrainTooltip(tile);

			bool wasDeselected = false;
			foreach(var inspectedUnitState in inspectUnitsStates.Values) {
				// The call is written before the || so every inspect state receives the tap even
				// after one has returned true. Swapping the operands would short-circuit and skip
				// the remaining states.
				wasDeselected = inspectedUnitState.TappedEmptyTile(tile) || wasDeselected;
			}
			return wasDeselected;
		}

		public override bool TappedEnemyUnit (IUnit unit)
		{
			executor.ShowTerrainTooltip(unit.Base.CurrentTile);

			// && short-circuits, so a unit whose owner has no inspect state returns false instead
			// of throwing.
			return inspectUnitsStates.ContainsKey(unit.Base.Owner) && inspectUnitsStates[unit.Base.Owner].TappedEnemyUnit(unit);
		}

		public override bool TappedEnvironmentUnit (IUnit unit) {
			executor.ShowEnvironmentUnitToolTip(unit);

			// Environment units only show a tooltip and never touch the per-player inspect states.
			return true;
		}

		public override bool TappedOutsideBattlefield ()
		{
			bool wasDeselected = false;
			foreach(var inspectedUnitState in inspectUnitsStates.Values) {
				wasDeselected = inspectedUnitState.TappedOutsideBattlefield() || wasDeselected;
			}

			executor.HideAllAbilityBars();
			executor.DeselectAllUnitPortraits();
			return wasDeselected;
		}

		public override bool TappedPortrait (IUnit unit)
		{
			return inspectUnitsStates[unit.Base.Owner].TappedPortrait(unit);
		}

		public override bool TurnChanged (BaseHeroPlayer player)
		{
			// The state transition happens before the inspect states are told about the new
			// player.
			if(isPlayerHuman(player)) {
				stateMachine.GoToHumanTurn ();
			} else {
				stateMachine.GoToAITurn();
			}
			foreach(var inspectedUnitState in inspectUnitsStates.Values) {
				inspectedUnitState.TurnChanged(player);
			}
			return true;
		}

		#endregion

		bool isCurrentPlayerHuman {
			get { return isPlayerHuman(battleRunnerView.CurrentPlayer); }
		}

		bool isPlacementEnabled {
			get {
				// Placement is on when at least one player's Placement is not NoSetup. For
				// example, with one NoSetup player and one other, All is false and placement is
				// enabled. With zero players, All is true and placement is off.
				var empty = battleDefinition.Players.All(p => p.Placement == PlacementTypes.NoSetup);
				return !empty;
			}
		}
	}
}
