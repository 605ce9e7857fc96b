/*
 * Formats a running elapsed-time count into a string and passes it to a callback. It reschedules
 * itself through the callback controller every minute, or every hour once a day has passed.
 */
using System;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;

namespace HeroUI
{
	public class ElapsedTimeAnimator
	{
		private const int MINUTE_IN_SECONDS = 60;
		private const int HOUR_IN_SECONDS = MINUTE_IN_SECONDS * 60;
		private const int DAY_IN_SECONDS = HOUR_IN_SECONDS * 24;

		private ICallbackAfterTimeController callbackManager;
		private Action<string> onTimeChangedCallback;

		private int lastUpdate;
		private int elapsedTimeInSeconds;
		private bool stopped;

		/// <summary>
		/// Calls UpdateTime at once, so the callback gets its first string during construction.
		/// </summary>
		public ElapsedTimeAnimator(int elapsedTimeInSeconds, Action<string> onTimeChangedCallback,
		                           ICallbackAfterTimeController callbackManager)
		{
			this.callbackManager = callbackManager;
			this.elapsedTimeInSeconds = elapsedTimeInSeconds;
			this.onTimeChangedCallback = onTimeChangedCallback;
			lastUpdate = HeroTime.UtcNowUnix;
			UpdateTime();
		}

		public void Stop()
		{
			stopped = true;
		}

		public void Update(int elapsedTimeInSeconds)
		{
			this.elapsedTimeInSeconds = elapsedTimeInSeconds;
			lastUpdate = HeroTime.UtcNowUnix;
		}

		private void UpdateTime()
		{
			if (stopped)
			{
				return;
			}
			// Adds only the wall-clock seconds since the last tick or Update call; e.g. last 1000,
			// now 1060, adds 60.
			int diff = HeroTime.UtcNowUnix - lastUpdate;
			elapsedTimeInSeconds += diff;
			lastUpdate = HeroTime.UtcNowUnix;

			string newTime = StringUtils.TransformSecondsIntoTimeString2(elapsedTimeInSeconds);
			onTimeChangedCallback(newTime);

			// Below 86400 seconds it ticks every 60 s; from a full day on, every 3600 s.
			if (elapsedTimeInSeconds < DAY_IN_SECONDS)
			{
				callbackManager.InvokeAfterTime(UpdateTime, MINUTE_IN_SECONDS);
			}
			else
			{
				callbackManager.InvokeAfterTime(UpdateTime, HOUR_IN_SECONDS);
			}
		}
	}
}
