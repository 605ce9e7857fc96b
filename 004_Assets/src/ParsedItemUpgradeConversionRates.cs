/*
 * Item upgrade settings: scalar and cost curve ids, resource type, and per-key base costs,
 * durations and scalar names.
 */
using System;
using System.Collections.Generic;

public class ParsedItemUpgradeConversionRates
{
    public string evolutionDustCostScalarId;
    public string evolutionDurationScalarId;
    public string instantFinishCostCurveId;
    public string resourceType;
    /// <summary>
    /// Stays -1 until a value is assigned.
    /// </summary>
    public double craftingFactor = -1;

    public Dictionary<String, ParsedItemUpgradeValue> itemValue;
}

public class ParsedItemUpgradeValue
{
    public Dictionary<String, int> costBaseValue;
    public Dictionary<String, int> durationBaseValue;
    public string costScalar = String.Empty;
    public string durationScalar = String.Empty;
    public string gearScoreScalar = String.Empty;
}
