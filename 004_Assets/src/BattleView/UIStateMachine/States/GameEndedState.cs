/*
 * Final UI state once the battle is over: entry and exit only log, and TurnChanged returns true
 * for every turn change without acting on it.
 */
namespace BattleView.UIStateMachine.States
{
	using BattleLogic;
	using BattleLogic.Abilities;

	using BattleExtension;
	using BattleView;

	public class GameEndedState : BaseBattleUIState
	{

		public GameEndedState (IBattleUIStateMachine stateMachine, IUIExecutor executor, BaseBattleUIState parent) : base (stateMachine, executor, parent)
		{

		}

		public override void OnEntry(bool isReentry)
		{
			DebugLog.Debug("GameEndedState: OnEntry({0})", isReentry);
		}

		public override void OnExit()
		{
			DebugLog.Debug("GameEndedState: OnExit()");
		}

		public override bool TurnChanged(BaseHeroPlayer player)
		{
			return true;
		}

	}
}
