/*
 * At Start, schedules one event on the game's timer controller under this instance's own id and
 * removes it at Stop; when the event fires, the success callback runs.
 */
using System;

namespace Tutorial.Criterias
{
	/// <summary>
	/// Fulfilled when the given seconds of game time have passed since it started.
	/// </summary>
	public class TimeCriteria : IStepCompleteCriteria
	{
		private static int _count;
		private readonly float _seconds;
		private readonly string _timerId;

		public TimeCriteria(float seconds)
		{
			_seconds = seconds;
			// The static counter gives each instance its own id, TutorialTimeCriteria1, then
			// TutorialTimeCriteria2 and so on, so stopping one instance never removes another's
			// event.
			_timerId = "TutorialTimeCriteria" + (++_count);
		}

		public Action _OnSuccess { get; set; }

		public bool _IsFailState
		{
			// A time criteria is never a fail state, whatever its use.
			get { return false; }
		}

		public void Start()
		{
			GameFlowManager._TimerController.ScheduleEvent(_seconds, HandleTimePassed, 0, _timerId);
		}

		public void Stop()
		{
			GameFlowManager._TimerController.UnScheduleEvent(_timerId);
		}

		public bool Failed()
		{
			return false;
		}

		public void EvaluateGameAction(TutorialGameAction action, string id)
		{
		}

		private void HandleTimePassed()
		{
			if (_OnSuccess != null)
				_OnSuccess();
		}
	}
}
