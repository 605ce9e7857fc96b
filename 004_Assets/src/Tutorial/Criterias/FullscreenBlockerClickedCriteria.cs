using System;
using Tutorial.Steps;

namespace Tutorial.Criterias
{
	/// <summary>
	/// Fulfilled when the player clicks the fullscreen blocker of a character step after its last speech.
	/// </summary>
	public class FullscreenBlockerClickedCriteria : IStepCompleteCriteria
	{
		private readonly bool _isFailState;
		private TutorialStepCharacter _step;

		public FullscreenBlockerClickedCriteria(bool isFailState)
		{
			_isFailState = isFailState;
		}

		public Action _OnSuccess { get; set; }

		public bool _IsFailState
		{
			get { return _isFailState; }
		}

		public void Init(TutorialStepCharacter step)
		{
			_step = step;
		}

		public void Start()
		{
			_step._OnFullscreenClicked = HandleClick;
		}

		public void Stop()
		{
			_step._OnFullscreenClicked = null;
		}

		public bool Failed()
		{
			return false;
		}

		public void EvaluateGameAction(TutorialGameAction action, string id)
		{
		}

		private void HandleClick()
		{
			if (_OnSuccess != null)
				_OnSuccess();
		}
	}
}
