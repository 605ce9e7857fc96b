/*
 * Carries a finished league's results in settable properties and sends them as one end_of_league
 * call.
 */
using System.Collections.Generic;

namespace Hero.Tracking
{
	public class TrackEndOfLeague
	{
		public const string END_OF_LEAGUE = "end_of_league";

		public int Bracket { get; set; }

		public string LeagueId { get; set; }

		public int LeagueRank { get; set; }

		public int Tier { get; set; }

		public int Trophies { get; set; }

		public void send()
		{
			var data = new Dictionary<string, object>();

			data.Add("bracket", Bracket);
			// LeagueId stays null unless set, while the int fields default to 0.
			data.Add("league_id", LeagueId);
			data.Add("league_rank", LeagueRank);
			data.Add("tier", Tier);
			data.Add("trophies", Trophies);

			Alsanor.Tracking.Tracking.Track(END_OF_LEAGUE, data);
		}
	}
}
