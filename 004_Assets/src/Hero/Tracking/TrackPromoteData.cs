/*
 * Builds a "promote" tracking event from a regiment's state and the shards spent on it; each
 * instance sends once.
 */
using System.Collections.Generic;
using Alsanor.Tracking;

namespace Hero.Tracking
{
	public class TrackPromoteData 
	{
		public const string PROMOTE = "promote";

		/// <summary>
		/// Set by the first send and never reset, so a repeated send only logs and each event needs
		/// a new instance.
		/// </summary>
		private bool wasSubmitted;

		public TrackPromoteData()
		{
			Regiment = string.Empty;
		}


		public string Regiment { get; set; }

		public int XP { get; set; }

		public int Rank { get; set; }

		public int StarRank { get; set; }

		public int ShardsUsed { get; set; }
		
		public void send()
		{
			if (wasSubmitted)
			{
				DebugLog.Info("Bug: You try to send the same call twice. Fix it!");
				return;
			}

			wasSubmitted = true;

			var type = PROMOTE;

			var data = new Dictionary<string, object>();

			data.Add("regiment", Regiment);
			data.Add("xp", XP);
			data.Add("rank_r", Rank);
			data.Add("rank_s", StarRank);
			// Shards spent are reported under the "price" key.
			data.Add("price", ShardsUsed);

			Alsanor.Tracking.Tracking.Track(type, data);
		}
	}
}
