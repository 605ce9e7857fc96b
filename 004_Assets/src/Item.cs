using System;
using System.Collections.Generic;
using System.Linq;
using BattleExtension.Configuration;

/// <summary>
/// An item as the configuration defines it: its slot, group, rarity and art, and its stats at each level.
/// </summary>
public class Item
{
    public string _Id { get; private set; }
    public ItemSlot _Slot { get; private set; }
    public string _ItemGroup { get; private set; }
    public string _Rarity { get; private set; }
    public int _ArtPackageID { get; private set; }
    public string _ArtCategoryID { get; private set; }

    /// <summary>
    /// The stats the item adds, one entry per level from level 1.
    /// </summary>
    public IEnumerable<IUnitStats> _Stats { get; private set; }

    public void LoadFromConfig(ParsedConfigItem config)
    {
        _Id = config.id;
        // Case-insensitive; a slot name that is not an ItemSlot throws an ArgumentException.
        _Slot = (ItemSlot)Enum.Parse(typeof(ItemSlot), config.itemSlot, true);
        _ItemGroup = config.itemGroup;
        _Rarity = config.rarity;
        _ArtPackageID = config.artPackageId;
        _ArtCategoryID = config.artCategoryId;
        // Built into a list once; CanUpgradeItem counts these entries as the item's maximum level.
        _Stats = config.listedStats.Select(stats => (IUnitStats)stats.ToUnitStats()).ToList();
    }
}
