using Hero.Network;

namespace HeroUI.Leaderboard.Transaction
{
	/// <summary>
	/// Collects the rewards of a leaderboard's season, pending as the action with the given id.
	/// </summary>
	public class CollectLeaderboardRewards : StateDiffHeroMessage
	{
		public CollectLeaderboardRewards (string userId, string leaderboardId, string seasonId, string pendingActionId) : base (userId)
		{
			AddParameter ("leaderboardId", leaderboardId);
			AddParameter ("seasonId", seasonId);
			AddParameter ("uuid", pendingActionId);
		}
	}
}
