/*
 * Gathers video ad details in public fields (ad length, view caps, origin, provider, regiment and
 * user action) and sends them as a "video_ads" tracking event.
 */
using System;
using System.Collections.Generic;
using Alsanor.Tracking;

namespace Hero.Tracking
{
	public class TrackVideoRegimentRecoveryData
	{
		public const string CALL_NAME = "video_ads";

		public Nullable<int> VideoLength;
		public int RemainingImpressionAmountTillCapIsReached;
		public int DailyViewCap;
		public string Origin;
		public string AdProviderNetwork;

		public string Regiment;
		public string UserAction;

		public TrackVideoRegimentRecoveryData()
		{
		}

		/// <summary>
		/// Send has no once-only guard, so each call tracks another event; unset string fields and
		/// a null VideoLength go out as null values.
		/// </summary>
		public void Send()
		{
			var type = CALL_NAME;

			var data = new Dictionary<string, object>();

			data.Add("adtime", VideoLength);
			data.Add("currentviewcap", RemainingImpressionAmountTillCapIsReached);
			data.Add("dailyviewcap", DailyViewCap);
			data.Add("orgn", Origin);
			data.Add("provider", AdProviderNetwork);
			data.Add("regiment", Regiment);
			data.Add("user_action", UserAction);

			Alsanor.Tracking.Tracking.Track(type, data);
		}
	}
}
