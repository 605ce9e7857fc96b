namespace Tutorial.Configuration
{
	using HeroUI;
	using Triggers;

	/// Returns true if the UI is in the given state (or, if asked, in one of its substates)
	public class TutorialTriggerUIState : ATutorialTrigger
	{
		public TutorialTriggerUIState( State state, bool includeSubstates )
		{
			this.state = state;
			this.includeSubstates = includeSubstates;
		}

		public override bool ShouldFireTrigger()
		{
			IUIExecutor ui = GameFlowManager._UIStateMachine;
			// Without substates it compares the current state exactly, so a substate of the state
			// does not fire it.
			return includeSubstates ? ui.IsInState(state) : ui.CurrentState == state;
		}

		private State state;
		private bool includeSubstates;
	}
}
