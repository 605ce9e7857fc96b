using System;

namespace Tutorial.Criterias
{
	/// <summary>
	/// Fulfilled as soon as it starts: the step ends right after it began.
	/// </summary>
	public class InstantFinishCriteria : IStepCompleteCriteria
	{
		private readonly bool _isFailState;

		public InstantFinishCriteria(bool isFailState)
		{
			_isFailState = isFailState;
		}

		public Action _OnSuccess { get; set; }

		public bool _IsFailState
		{
			get { return _isFailState; }
		}

		public void Start()
		{
			if (_OnSuccess != null)
				_OnSuccess();
		}

		public void Stop()
		{
		}

		public bool Failed()
		{
			return false;
		}

		public void EvaluateGameAction(TutorialGameAction action, string id)
		{
		}
	}
}
