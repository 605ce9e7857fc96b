/*
 * Maps string keys to per-season state such as points, bracket and rank.
 */
using System.Collections.Generic;

public class ParsedGlobalLeaderboard
{
    public Dictionary<string, ParsedSeasonState> seasons;
}
