/*
 * Plain data classes for leaderboard responses: player rankings, profiles, monthly rankings and
 * season transaction results. They hold values only and contain no logic.
 */
using System.Collections.Generic;
using Alsanor.LitJSON;
using HeroUI.Presenter.Objects;
using HeroLinq = System.Linq;
using Hero.Network;

namespace HeroUI.Leaderboard
{
    /// <summary>
    /// Extends the shared leaderboard results with the ranking list, player details and battle
    /// counts.
    /// </summary>
    public class RankingResults : LeaderboardResults
    {
        public Ranking ranking;
        public ParsedPlayerState playerDetails;
        public UserStateParser.ParsedBattleData battleCount;
    }

    public class Ranking
    {
        public PlayerRanking you;
        public PlayerRanking[] top;
    }

    public class PlayerRanking
    {
        public int rank;
        public string name;
        public long points;
        public string userId;
        public string estimatedRankBracket;
        /// <summary>
        /// Per-player counters keyed by name, with integer values.
        /// </summary>
        public Dictionary<string, int> details;
    }

    public class LeaderboardSeasonEndedResponse
    {
        public ParsedPendingAction[] pendingActions;
    }

    public class PlayerProfile
    {
        public string allianceName;
        public Dictionary<string, ParsedStatefulRegiment> regiments;
        public Dictionary<string, ParsedResource> medals;
        public double armyScore;
        public int pvpPoints;

        public int rank;
        public string estimatedRankBracket;
    }

    public class PlayerDetails
    {
        public string playerName;
        public int wins;
        public int losses;
    }

    public class MonthlyRanking
    {
        public string userId;
        public int points;
        public string playerName;

        /// <summary>
        /// Rank is ignored by the JSON mapper in both directions, so it is never read from or
        /// written to JSON and has to be set in code.
        /// </summary>
        [JsonIgnore(JsonIgnoreWhen = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int Rank
        {
            get;
            set;
        }
    }

    public class MonthlyRankings : LeaderboardResults
    {
        public List<MonthlyRanking> rankings;
        public Dictionary<string, List<ParsedRewardPreview>> bracketRewardPreview;
    }

    public class PendingLeaderboardTransaction
    {
        public ParsedPendingAction pendingAction;
    }

    public class ParsedLeaderboardTransactionSeasonState
    {
        /// <summary>
        /// Each field stays at -1 unless a value is assigned, so an absent entry differs from a
        /// real 0.
        /// </summary>
        public int bracket = -1;
        public int tier = -1;
        public int rank = -1;
    }

    /// <summary>
    /// Season transaction outcome: a state string, the user state diff, the granted reward token,
    /// and the season standings before and after.
    /// </summary>
    public class ParsedLeaderboardTransactionResult
    {
        public string state;
        public ParsedUserStateDiff stateDiff;
        public ParsedRewardToken rewards;
        public ParsedLeaderboardTransactionSeasonState currentSeasonState;
        public ParsedLeaderboardTransactionSeasonState previousSeasonState;
    }
}
