/*
 * Lowercase enums for leaderboard ranking kinds, warlords tab states and all-time versus seasonal
 * views.
 */
namespace HeroUI.Leaderboard
{
    public enum LeaderboardRankingType
    {
        trophies,
        medals,
        armyScore,
        skulls,
        monthly
    }

    public enum WarlordsTabState
    {
        fetching,
        empty,
        running,
        closed,
        error
    }

    public enum Season
    {
        allTime,
        season
    }
}
