namespace Hero.Network
{
	/// <summary>
	/// Tells the backend that the leaderboard season ended; it answers with the pending actions of the season's rewards.
	/// </summary>
	public class LeaderboardSeasonEnded : DictionaryHeroMessage
	{
		/// <summary>
		/// Carries only the user id; the request has no other parameters.
		/// </summary>
		public LeaderboardSeasonEnded (string userId) : base (userId)
		{
		}

		#region IHeroMessage
		public override bool AddSessionAuth {
			get {
				return true;
			}
		}
		#endregion
	}
}
