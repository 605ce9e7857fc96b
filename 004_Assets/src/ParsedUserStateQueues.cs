/*
 * Groups queued item states, regiment upgrades and provinces by id, plus a single expedition job.
 */
using System.Collections.Generic;

public class ParsedUserStateQueues {
    public Dictionary<string, JsonParsedItemState> itemStates;
    public Dictionary<string, ParsedRegimentUpgradeState> regimentUpgrades;
    public Dictionary<string, ParsedProvinceQueue> provinces;
    public ParsedExpeditionJob expedition;
}
