/*
 * Builds a one-time "rankup" tracking event from a regiment's level, XP and star level, plus the
 * XP just gained and its source.
 */
using System;
using System.Collections.Generic;
using Alsanor.Tracking;

namespace Hero.Tracking
{

	public class TrackRankUpData
	{
		public const string RANKUP = "rankup";

		/// <summary>
		/// Set by the first send; later calls only log.
		/// </summary>
		private bool wasSubmitted;

		public TrackRankUpData()
		{
			Regiment = string.Empty;
		}


		public string Regiment { get; set; }

		public int XP { get; set; }

		public int XPGained { get; set; }

		public int Rank { get; set; }

		public int StarRank { get; set; }

		public RankUpXPSource XPSource { get; set; }

		public void send()
		{
			if (wasSubmitted)
			{
				DebugLog.Info("Bug: You try to send the same call twice. Fix it!");
				return;
			}

			wasSubmitted = true;

			var type = RANKUP;

			var data = new Dictionary<string, object>();

			data.Add("regiment", Regiment);
			data.Add("xp", XP);
			data.Add("xp_gained", XPGained);
			// Enum.GetName sends the source as the name of its enum member rather than its number;
			// an undefined value yields null.
			data.Add("xp_source", Enum.GetName(typeof(RankUpXPSource), XPSource));
			data.Add("rank_r", Rank);
			data.Add("rank_s", StarRank);

			Alsanor.Tracking.Tracking.Track(type, data);
		}
	}
}
