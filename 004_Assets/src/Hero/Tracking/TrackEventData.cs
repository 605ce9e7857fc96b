/*
 * Sends an event's offer and state as one event call; both start as empty strings, so null is sent
 * only if one is set to null.
 */
using System.Collections.Generic;
using Alsanor.Tracking;

namespace Hero.Tracking
{
	public class TrackEventData
	{
		public const string EVENT = "event";


		public TrackEventData()
		{
			Offer = string.Empty;
			State = string.Empty;
		}

		public string Offer { get; set; }

		public string State { get; set; }

		public void send()
		{
			var data = new Dictionary<string, object>();

			data.Add("offer", Offer);
			data.Add("state", State);

			Alsanor.Tracking.Tracking.Track(EVENT, data);
		}
	}
}
