/*
 * Describes a configured item, with identity, rarity, art and slot fields plus stats keyed by
 * numeric strings. listedStats turns that dictionary into a list ordered by numeric key and caches
 * it on first access. toNewParsedConfigItem copies the identity and art fields and that ordered
 * list into a NewParsedItemDetails.
 */
using System;
using System.Collections.Generic;
using BattleExtension.Configuration;
using HeroLinq;

public class ParsedConfigItem
{
    /// <summary>
    /// Cache for listedStats; it stays null until the first read.
    /// </summary>
    private List<ParsedItemStats> _listedStats;

    /// <summary>
    /// Built once on first read and reused after that, so later edits to stats are not reflected in
    /// it.
    /// </summary>
    public List<ParsedItemStats> listedStats
    {
        get
        {
            if (_listedStats == null)
                _listedStats = createListedStats();
            return _listedStats;
        }
    }

    public string itemGroup = String.Empty;
    public string id = String.Empty;
    public string rarity = String.Empty;
    public int artPackageId = 1;
    public string artCategoryId = String.Empty;
    public String itemSlot = String.Empty;

    public Dictionary<string, ParsedItemStats> stats = new Dictionary<string, ParsedItemStats>();

    public NewParsedItemDetails toNewParsedConfigItem()
    {
        var ret = new NewParsedItemDetails();
        ret.artCategoryId = artCategoryId;
        ret.artPackageId = artPackageId;
        ret.id = id;
        ret.itemSlot = itemSlot;
        ret.stats = listedStats;
        return ret;
    }

    /// <summary>
    /// Sorts by key parsed as an integer, so keys "10", "2", "1" give the stats for 1, 2, 10 rather
    /// than string order. A key that is not an integer makes int.Parse throw.
    /// </summary>
    private List<ParsedItemStats> createListedStats()
    {
        var orderedTuples = stats
            .AsEnumerable()
            .OrderBy(tuple => int.Parse(tuple.Key));

        return orderedTuples
            .Select(kv => kv.Value)
            .ToList();
    }
}
