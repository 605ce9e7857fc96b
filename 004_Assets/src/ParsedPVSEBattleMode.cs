/*
 * PVSE mode state with current level, battle count and per-level medals. accessState starts as
 * "OPEN", and the config lists level configs.
 */
using System;
using System.Collections.Generic;

public class ParsedPVSEBattleMode
{
    public int stateChangeTimestamp;
    public String currentLevelId;
    public Int32 currentLevelBattleCount;

    public Dictionary<String, ParsedPVSELevel> levels;

    public String accessState = "OPEN";
}

public class ParsedPVSEBattleModeConfig
{
    public ParsedPVSELevelConfig[] levels;
}

public class ParsedPVSELevel
{
    public Int32 medal;
}
