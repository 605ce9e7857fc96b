/*
 * Builds a one-time "set" tracking event for a set upgrade from the regiment, set id, rank and
 * stars; a repeated send only logs.
 */
using System.Collections.Generic;
using Alsanor.Tracking;

namespace Hero.Tracking
{
	public class TrackUpgradeSetData
	{
		/// <summary>
		/// The constant named UPGRADE holds the event name "set".
		/// </summary>
		public const string UPGRADE = "set";

		private bool wasSubmitted;

		public TrackUpgradeSetData()
		{
			SetId = string.Empty;
			Regiment = string.Empty;
		}

		public string Regiment { get; set; }

		public string SetId { get; set; }

		public int Rank { get; set; }

		public int Stars { get; set; }

		public void send()
		{
			if (wasSubmitted)
			{
				DebugLog.Info("Bug: You try to send the same call twice. Fix it!");
				return;
			}

			wasSubmitted = true;

			var type = UPGRADE;

			var data = new Dictionary<string, object>();

			data.Add("regiment", Regiment);
			// SetId is sent under the "set_name" key.
			data.Add("set_name", SetId);
			data.Add("rank_r", Rank);
			data.Add("rank_s", Stars);

			Alsanor.Tracking.Tracking.Track(type, data);
		}
	}
}
