namespace Hero.Network
{
	/// <summary>
	/// Gets the leaderboard ranking of the given category around the user.
	/// </summary>
	public class RequestRanking : DictionaryHeroMessage
	{
		public RequestRanking (string userId, string category) : base (userId)
		{
			AddParameter ("category", category);
		}

		#region IHeroMessage
		/// <summary>
		/// Requires an authenticated session like the other leaderboard requests.
		/// </summary>
		public override bool AddSessionAuth {
			get {
				return true;
			}
		}
		#endregion
	}
}
