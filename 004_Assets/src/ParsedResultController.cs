/*
 * Holds several parsed data types with no logic: abilities, asset manifest entries, bandit
 * snapshots and battle results. ParsedAssets starts with empty path and file dictionaries. Each
 * path maps to a hash and its dependency list, and each file maps to its byte length, rename
 * target and asset type. ParsedBattleResult creates its nested regiment dictionary in the
 * constructor. The two dictionaries in ParsedAssets and the one in ParsedBattleResult can
 * therefore be read or filled without a null check unless replaced.
 */
using System;
using System.Collections.Generic;
using BattleExtension.Configuration;
using UnityEngine;

public class ParsedAbility
{
    public string id;
    public string name;
    public string tooltip;
    public Int32 animID;
    public Double armyScoreValue;
    public int artPackage = 1;
}

public class ParsedAssetFileEntry
{
    public Int32 byteLength;
    public string renameTo = String.Empty;
    public Int32 assetType;
}

public class ParsedAssets
{
    public ParsedAssetsVersion version;
    /// <summary>
    /// Both dictionaries start empty rather than null.
    /// </summary>
    public Dictionary<string, ParsedAssetsDependencies> paths = new Dictionary<string, ParsedAssetsDependencies>();
    public Dictionary<string, ParsedAssetFileEntry> files = new Dictionary<string, ParsedAssetFileEntry>();
}

public class ParsedAssetsDependencies
{
    public string hash;
    public String[] dependencies;
}

public class ParsedAssetsVersion
{
    public string build = String.Empty;
    public string version = String.Empty;
    public string branch = String.Empty;
}

public class ParsedBandit
{
    public Int32 _Created;
    public Int32 _Pvpp;
    public ParsedPlayerState _Player;

    public Dictionary<string, ParsedStatefulRegiment> _Regiments;
    /// <summary>
    /// Values are typed as ParsedItemState, so they can hold either item state implementation.
    /// </summary>
    public Dictionary<string, ParsedItemState> _ItemStates;

    public string _UserId = String.Empty;
    public string _SceneId = String.Empty;
}

public class ParsedBattleRegiment
{
    public Int32 damageDealt;
    public Int32 killingBlows;
    public Int32 unitsKilled;
    public Int32 remaining;
    public Int32 initialHP;
}

public class ParsedBattleResult
{
    public string result = String.Empty;
    public Int32 turncount;
    /// <summary>
    /// Two levels of string keys lead to each regiment's damage, kills and remaining-HP figures.
    /// </summary>
    public Dictionary<String, Dictionary<String, ParsedBattleRegiment>> regiments;

    /// <summary>
    /// Creates regiments up front so results can be added without a null check.
    /// </summary>
    public ParsedBattleResult()
    {
        regiments = new Dictionary<string, Dictionary<string, ParsedBattleRegiment>>();
    }
}
