namespace Hero.Network
{
	/// <summary>
	/// Gets the current season's rankings of the given leaderboard.
	/// </summary>
	public class RequestLeaderboard : DictionaryHeroMessage
	{
		public RequestLeaderboard (string userId, string leaderboardId) : base (userId)
		{
			AddParameter ("leaderboardId", leaderboardId);
		}

		#region IHeroMessage
		/// <summary>
		/// Needs session credentials; without them the send fails with NoSessionException.
		/// </summary>
		public override bool AddSessionAuth {
			get {
				return true;
			}
		}
		#endregion
	}
}
