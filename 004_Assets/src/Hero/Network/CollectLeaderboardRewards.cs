namespace Hero.Network
{
	/// <summary>
	/// Collects the rewards of a finished leaderboard season, named by its pending action.
	/// </summary>
	public class CollectLeaderboardRewards : DictionaryHeroMessage
	{
		public CollectLeaderboardRewards (string userId, string leaderboardId, string seasonId, string uuid) : base (userId)
		{
			AddParameter ("leaderboardId", leaderboardId);
			AddParameter ("seasonId", seasonId);
			AddParameter ("uuid", uuid);
		}

		#region IHeroMessage
		/// <summary>
		/// Signed with session credentials; before Authenticate the send fails with
		/// NoSessionException.
		/// </summary>
		public override bool AddSessionAuth {
			get {
				return true;
			}
		}
		#endregion
	}
}
