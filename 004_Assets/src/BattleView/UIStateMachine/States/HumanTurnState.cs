/*
 * Base state for a human player's turn. Entry calls UnitActionsFinished straight away. Portrait
 * taps on the current human player's own units are consumed here, and all others go to the base
 * handler.
 */
namespace BattleView.UIStateMachine.States
{
	using BattleLogic;
	using BattleLogic.Abilities;

	using BattleExtension;	
	using BattleView;

	public class HumanTurnState : BaseBattleUIState
	{
		public HumanTurnState (IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent) : base (stateMachine, executor, parent)
		{

		}

		public override void OnEntry(bool isReentry)
		{
			DebugLog.Debug("HumanTurnState: OnEntry({0})", isReentry);
			// Runs on every entry, including reentry.
			UnitActionsFinished();
		}

		public override void OnExit()
		{
			DebugLog.Debug("HumanTurnState: OnExit()");
		}

		public override bool TappedPortrait(IUnit unit)
		{
			if(unit.Base.Owner is Human && unit.Base.Owner == CurrentPlayer)
			{
				return true;
			}
			return base.TappedPortrait(unit);
		}
	}
}
