/*
 * PVSE level battle: map, spawn set, army, challenge modifier and performance indicators keyed by
 * string.
 */
using System;
using System.Collections.Generic;
using BattleExtension.Configuration;

public class ParsedPVSELevelBattleConfig
{
    public String id;
    public String mapId;
    public String spawnPointSetId;
    public String armyId;
    public float challengeModifier;
    public Dictionary<String, ParsedPerformanceDescription> performanceIndicator;
}
