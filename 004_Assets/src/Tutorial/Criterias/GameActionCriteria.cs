using System;

namespace Tutorial.Criterias
{
	/// <summary>
	/// Fulfilled when the game reports the action it waits for (<c>TutorialGameAction.Any</c>: any action) with the
	/// id it waits for (empty: any id); inverted, when it reports that action with another id.
	/// </summary>
	public class GameActionCriteria : IStepCompleteCriteria
	{
		private readonly bool _isFailState;
		private TutorialGameAction _action;
		private string _actionId = string.Empty;
		private bool _inverted;
		private bool _running;

		public GameActionCriteria(bool isFailState)
		{
			_isFailState = isFailState;
		}

		public void Init(TutorialGameAction action, string actionId, bool inverted)
		{
			_action = action;
			_actionId = actionId;
			_inverted = inverted;
		}

		public Action _OnSuccess { get; set; }

		public bool _IsFailState
		{
			get { return _isFailState; }
		}

		public void Start()
		{
			_running = true;
		}

		public void Stop()
		{
			_running = false;
		}

		public bool Failed()
		{
			return false;
		}

		public void EvaluateGameAction(TutorialGameAction action, string id)
		{
			if (!_running)
				return;
			if ((_action == TutorialGameAction.Any || _action == action) && MatchesId(id) != _inverted && _OnSuccess != null)
				_OnSuccess();
		}

		protected virtual bool MatchesId(string id)
		{
			return string.IsNullOrEmpty(_actionId) || _actionId == id;
		}
	}
}
