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

		private readonly string _name;

		public FunnelStep(string name)
		{
			_name = name;
		}

		public void Track()
		{
			string reachedKey = REACHED_KEY_PREFIX + _name;
			if (PlayerPrefs.HasKey(reachedKey))
			{
				return;
			}
			PlayerPrefs.SetInt(reachedKey, 1);
			PlayerPrefs.Save();

			var data = new Dictionary<string, object>();
			data[FUNNEL_STEP] = _name;
			Alsanor.Tracking.Tracking.Track(FUNNEL_TRACKING_CALL, data);
		}
	}
}
