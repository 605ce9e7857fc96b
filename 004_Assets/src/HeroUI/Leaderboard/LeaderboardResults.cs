namespace HeroUI.Leaderboard
{
    /// <summary>
    /// A ranking as the server answers it, kept by the leaderboard screen per ranking type.
    /// </summary>
    public abstract class LeaderboardResults
    {
    }
}
