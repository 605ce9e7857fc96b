using HeroUI;

namespace Tutorial.Criterias
{
	/// <summary>
	/// Fulfilled when the UI enters the state (with its substates if asked); inverted, when it enters any other.
	/// The UI reports each state it enters as a <c>ChangedWorldMapState</c> game action with the state's name.
	/// </summary>
	public class UIStateCriteria : GameActionCriteria
	{
		private State _state;
		private bool _includeSubstates;

		public UIStateCriteria(bool isFailState) : base(isFailState)
		{
		}

		public void Init(State state, bool includeSubstates, bool inverted)
		{
			Init(TutorialGameAction.ChangedWorldMapState, string.Empty, inverted);
			_state = state;
			_includeSubstates = includeSubstates;
		}

		protected override bool MatchesId(string id)
		{
			return _includeSubstates ? GameFlowManager._UIStateMachine.IsInState(_state) : id == _state.ToString();
		}
	}
}
