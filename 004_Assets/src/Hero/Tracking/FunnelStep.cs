using System.Collections.Generic;
using UnityEngine;

namespace Hero.Tracking
{
	/// <summary>
	/// A step of the onboarding funnel: tracked the first time the player reaches it, never again.
	/// </summary>
	public class FunnelStep
	{
		const string FUNNEL_TRACKING_CALL = "funnel";
		const string FUNNEL_STEP = "step";
		const string REACHED_KEY_PREFIX = "funnel_";
		const string MAX_REACHED_KEY = "max_funnel_step";

		private readonly string _name;

		/// <summary>The step the player reached last (steps come in the funnel's order).</summary>
		public static string MaxReached
		{
			// Empty until the first step is tracked.
			get { return PlayerPrefs.GetString(MAX_REACHED_KEY, string.Empty); }
		}

		public FunnelStep(string name)
		{
			_name = name;
		}

		public void Track()
		{
			// This per-step key makes Track do nothing after its first success, across sessions,
			// because it lives in PlayerPrefs.
			string reachedKey = REACHED_KEY_PREFIX + _name;
			if (PlayerPrefs.HasKey(reachedKey))
			{
				return;
			}
			PlayerPrefs.SetInt(reachedKey, 1);
			PlayerPrefs.SetString(MAX_REACHED_KEY, _name);
			// Persisted before the call is sent, so the step counts as reached even if sending
			// fails.
			PlayerPrefs.Save();

			var data = new Dictionary<string, object>();
			data[FUNNEL_STEP] = _name;
			Alsanor.Tracking.Tracking.Track(FUNNEL_TRACKING_CALL, data);
		}
	}
}
