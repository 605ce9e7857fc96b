/*
 * Expedition settings: a list of expeditions, each with duration, reward table and cost curve ids,
 * plus regiment slots with cost and expedition count.
 */
using System.Collections.Generic;

public class ParsedExpeditionConfig
{
    public List<ParsedExpedition> expeditions;
    public List<ParsedRegimentSlot> regimentSlots;
}

public class ParsedExpedition
{
    public string id;
    public int duration;
    public string rewardTableId;
    public string xpCostCurveId;
    public string goldCostCurveId;
}

public class ParsedRegimentSlot
{
    public string id;
    public ParsedShopConfigCost cost;
    public int expeditionCount;
}
