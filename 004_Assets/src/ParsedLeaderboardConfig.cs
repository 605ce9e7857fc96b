/*
 * Models leaderboard configuration, with score brackets per leaderboard and season lists grouped
 * by string id. Season lookups go from a leaderboard id to its seasonGroup and then to that
 * group's list. The list is sorted in place by start time and scanned against HeroTime.UtcNowUnix
 * to find the current or next season. Both lookups share the _sorted flag and mutate the stored
 * lists.
 */
using System;
using System.Collections.Generic;
using HeroLinq;

public class ParsedBracketConfig
{
    public int id;
    public string name;
    public int min;
    public int max;
    public int minPoints;
    public string rewardTableId;
}

public class ParsedSeasonConfig
{
    public string id;
    public int start;
    public int end;

    /// <summary>
    /// Compares only against end, so a season that has not started yet also counts as active.
    /// </summary>
    public bool IsSeasonActive()
    {
        return HeroTime.UtcNowUnix < end;
    }
}

public class ParsedIndividualLeaderboardConfig
{
    public string id;
    public string seasonGroup;
    public List<ParsedBracketConfig> pointBasedBrackets;
    public List<ParsedBracketConfig> rankBasedBrackets;
}

public class ParsedLeaderboardConfig
{
    public List<ParsedIndividualLeaderboardConfig> leaderboards;
    public Dictionary<string, List<ParsedSeasonConfig>> seasons;

    private bool _sorted = false;

    /// <summary>
    /// First leaderboard with a matching id, or null when none matches.
    /// </summary>
    public ParsedIndividualLeaderboardConfig GetLeaderboard(String id)
    {
        return leaderboards.FirstOrDefault(l => l.id == id);
    }

    /// <summary>
    /// Indexing seasons throws KeyNotFoundException for an unknown group. The result is the last
    /// season whose start is at or before now. With starts 100, 200 and 300 and now 250, it returns
    /// the season starting at 200. end is not checked, so a finished season can be returned. It
    /// gives null if every season starts after now.
    /// </summary>
    public ParsedSeasonConfig GetCurrentSeasonForGroup(String groupId)
    {
        var configs = seasons[groupId];
        if (!_sorted)
        {
            // The scan below stops at the first future start, so it relies on this ascending
            // order.
            configs.Sort((a, b) => a.start.CompareTo(b.start));
        }

        ParsedSeasonConfig current = null;
        var now = HeroTime.UtcNowUnix;
        for (var i = 0; i < configs.Count; i++)
        {
            if (configs[i].start <= now)
                current = configs[i];
            else
                break;
        }

        return current;
    }

    public ParsedSeasonConfig GetCurrentSeasonForLeaderboard(ParsedIndividualLeaderboardConfig leaderboard)
    {
        return GetCurrentSeasonForGroup(leaderboard.seasonGroup);
    }

    /// <summary>
    /// An unknown id makes GetLeaderboard return null, and the next call then throws a
    /// NullReferenceException when it reads seasonGroup.
    /// </summary>
    public ParsedSeasonConfig GetCurrentSeasonForLeaderboard(String leaderboardId)
    {
        var config = GetLeaderboard(leaderboardId);
        return GetCurrentSeasonForLeaderboard(config);
    }

    public ParsedSeasonConfig GetNextSeasonForLeaderboard(ParsedIndividualLeaderboardConfig leaderboard)
    {
        return GetNextSeasonForGroup(leaderboard.seasonGroup);
    }

    public ParsedSeasonConfig GetNextSeasonForLeaderboard(String leaderboardId)
    {
        var config = GetLeaderboard(leaderboardId);
        return GetNextSeasonForLeaderboard(config);
    }

    /// <summary>
    /// Returns the first season whose start is after now. With starts 100, 200 and 300 and now 250,
    /// it gives the season at 300. The result is null when no season starts later, and an unknown
    /// group throws as above.
    /// </summary>
    public ParsedSeasonConfig GetNextSeasonForGroup(String groupId)
    {
        var configs = seasons[groupId];
        if (!_sorted)
        {
            configs.Sort((a, b) => a.start.CompareTo(b.start));
        }

        ParsedSeasonConfig result = null;
        int now = HeroTime.UtcNowUnix;
        for (var i = 0; i < configs.Count; i++)
        {
            if (configs[i].start > now)
            {
                result = configs[i];
                break;
            }
        }

        return result;
    }
}
