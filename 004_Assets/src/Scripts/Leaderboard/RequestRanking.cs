using Hero.Network;

namespace HeroUI.Leaderboard.Transaction
{
	/// <summary>
	/// Gets the ranking of one leaderboard category around the user.
	/// </summary>
	public class RequestRanking : DictionaryHeroMessage
	{
		public RequestRanking (string userId, string category) : base (userId)
		{
			AddParameter ("category", category);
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
