/*
 * Idle state with no own unit under control: entry clears all inspections, selections, portraits,
 * ability bars and decimates. A tap on one of the player's own units or portraits moves into
 * ControlSelectedUnitState.
 */
namespace BattleView.UIStateMachine.States
{
	using BattleLogic;
	using BattleLogic.Abilities;

	using BattleExtension;
	using BattleView;

	public class NoUnitSelectedState : BaseBattleUIState
	{
		public NoUnitSelectedState (IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent) : base (stateMachine, executor, parent)
		{
		}

		public override void OnEntry(bool isReentry)
		{
			DebugLog.Debug("NoUnitSelectedState: OnEntry({0})", isReentry);
			// Deselect everything
			this.RootState.DeselectInspectedUnits();
			executor.DeselectBattlefieldUnit();
			executor.DeselectAllUnitPortraits();
			executor.HideAllAbilityBars();
			executor.HideDecimates();
		}

		public override void OnExit()
		{
			DebugLog.Debug("NoUnitSelectedState: OnExit()");
		}

		public override bool TappedOwnUnit(IUnit unit)
		{
			executor.ShowTerrainTooltip(unit.Base.CurrentTile);
			stateMachine.GoToControlSelectedUnitState(unit);

			executor.HideTurnIndicator();
			return true;
		}

		public override bool TappedPortrait(IUnit unit)
		{
			if(unit.Base.Owner is Human && unit.Base.Owner == CurrentPlayer)
			{
				// A portrait tap on the current human player's unit is handled exactly like
				// tapping that unit on the board.
				return TappedOwnUnit(unit);
			}
			return base.TappedPortrait(unit);
		}
	}
}
