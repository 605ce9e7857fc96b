/*
 * Holds per-battle-type settings: curve and reward table ids, shire types, display strings,
 * materials, per-region overrides keyed by string and mission respawn rules. Respawn rules pair a
 * ParsedShopConfigCost price with a timer length. Most string fields start empty rather than null.
 * regionConfig and missionRespawn have no initializer and stay null until set.
 */
using System;
using System.Collections.Generic;

public class RegionBattleConfig
{
    public string indicatorId = string.Empty;
    public string challengePortraitSprite = string.Empty;
}

public class MissionRespawnConfig
{
    public ParsedShopConfigCost price;
    public Int32 timerLength;
}

public class ParsedBattleTypeConfig
{
    public String maxBattlesCurveId = String.Empty;
    public Double defaultChallengeModifier;
    public String spawnTimeDistributionCurveId = String.Empty;
    public String defaultRewardTableId = String.Empty;
    public String[] shireTypes = new String[0];
    public String indicatorId = string.Empty;
    public Int32 resetTargetAvailableAfterSeconds;
    public String newMissionParticle = string.Empty;
    /// <summary>
    /// Per-region settings keyed by string, each with an indicator id and a portrait sprite name.
    /// </summary>
    public Dictionary<String, RegionBattleConfig> regionConfig;
    public String armyLoading = string.Empty;
    /// <summary>
    /// Price and timer for respawning a mission; null until assigned.
    /// </summary>
    public MissionRespawnConfig missionRespawn;
    public String challengeTitle = string.Empty;
    public String unreachableDescription = string.Empty;
    public String challengeDescription = string.Empty;
    public String worldMapShireMaterial = string.Empty;
    public String worldMapPropMaterial = string.Empty;
}
