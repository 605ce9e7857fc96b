/*
 * Builds a one-time "upgrade" tracking event for a card upgrade, naming the card, its regiment,
 * set and slot along with the regiment's rank and stars.
 */
using System.Collections.Generic;
using Alsanor.Tracking;

namespace Hero.Tracking
{
	public class TrackUpgradeCardData
	{
		public const string UPGRADE = "upgrade";

		private bool wasSubmitted;

		public TrackUpgradeCardData()
		{
			Card = string.Empty;
			Regiment = string.Empty;
			SetId = string.Empty;
			Slot = string.Empty;
		}

		public string Card { get; set; }

		public string Regiment { get; set; }

		public string SetId { get; set; }

		public string Slot { get; set; }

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

			data.Add("card", Card);
			data.Add("regiment", Regiment);
			data.Add("set_id", SetId);
			data.Add("rank_r", Rank);
			// Stars go out under "rank_s", the same key the promote and rank-up events use for
			// star rank.
			data.Add("rank_s", Stars);
			data.Add("slot", Slot);

			Alsanor.Tracking.Tracking.Track(type, data);
		}
	}
}
