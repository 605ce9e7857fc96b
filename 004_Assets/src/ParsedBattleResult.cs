using System;
using System.Collections.Generic;
using BattleExtension.Configuration;

/// <summary>
/// Parsed invasion target: timestamps, player and ranking details, regiments and item states keyed
/// by id, and user id.
/// </summary>
public class ParsedInvasionTarget
{
    public int created;
    public int pvpp;
    public ParsedRankingDetails rankingDetails;
    public ParsedPlayerState player;

    public Dictionary<string, ParsedStatefulRegiment> regiments;
    public Dictionary<string, JsonParsedItemState> itemStates;

    public string userId = String.Empty;
}
