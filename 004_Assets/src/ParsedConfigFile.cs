/*
 * Models the root of the parsed configuration file, with one field per section. The fields are
 * arrays or string-keyed dictionaries of parsed entries covering abilities, items, regiments,
 * shops, maps, tutorials, leaderboards, consumables, login rewards, expeditions and subscriptions.
 * gameconfig holds the ParsedGameConfig tree from the Parsed namespace. No field has an
 * initializer, so any section absent from the parsed data stays null. BattleConfiguration is a
 * separate pair of turn timings that default to -1.
 */
using System;
using System.Collections.Generic;
using BattleExtension.Configuration;
using BattleLogicExtension;
using BattleExtension.BattleLogicExtension;
using Parsed;

public class ParsedConfigFile
{
    public ParsedPVSEBattleModeConfig pvseBattleMode;
    public ParsedAbility[] abilities;
    public ParsedBattleConfig battleconfig;
    /// <summary>
    /// Keyed by string; each value is a ClassItemMapElement.
    /// </summary>
    public Dictionary<String, ClassItemMapElement> regimentItems;
    public ParsedConfigItem[] items;
    public Regiment[] regiments;
    public ParsedRegimentTemplate[] regiment_templates;
    public ParsedConversionRates conversionRates;
    public ParsedScalarTable[] scalarTables;
    public ParsedGameConfig gameconfig;
    public ParsedTerrainType[] terrainEffects;
    public ParsedConfigInvasion invasion;
    public ParsedShopChest[] shop;
    public ParsedEffectBundle[] effect_bundles;
    public ParsedUnitsDatabaseEntry[] units_database;
    public ParsedRegimentUpgrade[] regimentUpgrades;
    public ParsedRegimentUpgradeSets[] regimentUpgradeSets;
    public ParsedRegimentPromotion[] regimentPromotions;
    public ParsedCostCurve[] cost_curves;
    public ParsedProvinceData[] provinces;
    public ParsedShireConfig[] shires;
    public ParsedPointOfInterestConfig[] poi;
    public ParsedTutorialConfig[] tutorials;
    public ParsedEnvironmentItem[] environmentItems;
    /// <summary>
    /// Map spawn settings keyed by string, each holding named spawn point sets.
    /// </summary>
    public Dictionary<String, ParsedMapSpawnConfig> maps;
    public ParsedLeaderboardConfig leaderboard;
    public ParsedConsumableConfig[] consumables;
    public ParsedLoginReward[] loginRewards;
    public ParsedExpeditionConfig expeditions;

    public Dictionary<string, ParsedSubscriptionConfig> subscriptions;
}

/// <summary>
/// Preparation and turn times; -1 stays in either field until a value is assigned.
/// </summary>
public class BattleConfiguration
{
    public Int32 battlePreparationTime = -1;
    public Int32 battleTurnTime = -1;
}
