/*
 * Builds regiment upgrade sets and their items in one of two ways. From static config, the set is
 * Locked, its items are Disabled, and item ids come from their position. From user state, the
 * states are parsed from strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatefulRegimentUpgradeSetItem
{
    public string Id { get { return _id; } }

    public string UpgradeId { get { return _upgradeId; } }

    public string UpgradeSetId { get; private set; }

    public string UpgradeSetItemId { get; private set; }

    public UpgradeSetItemState State
    {
        get { return _state; }
        set { _state = value; }
    }

    /// <summary>
    /// The four-argument overload first resets the state to Disabled. A lowercased state string
    /// outside "open", "running" and "finished" leaves it Disabled. Example: "Running" becomes
    /// Running.
    /// </summary>
    public void LoadFromConfig(ParsedRegimentUpgradeSetItem config, string setId, string setItemId)
    {
        LoadFromConfig(config.id, config.upgradeId, setId, setItemId);

        switch (config.state.ToLower())
        {
            case "open":
                _state = UpgradeSetItemState.Open;
                break;
            case "running":
                _state = UpgradeSetItemState.Running;
                break;
            case "finished":
                _state = UpgradeSetItemState.Finished;
                break;
        }
    }

    public void LoadFromConfig(string id, string upgradeId, string setId, string setItemId)
    {
        _id = id;
        _upgradeId = upgradeId;

        UpgradeSetId = setId;
        UpgradeSetItemId = setItemId;
        // Every load starts from Disabled, so only the string overload above can set a later
        // state.
        _state = UpgradeSetItemState.Disabled;
    }

    private string _id;
    private UpgradeSetItemState _state;
    private string _upgradeId;
}

public class StatefulRegimentUpgradeSet
{
    public string Id { get { return _id; } }

    public int RequiredLevel { get { return _requiredLevel; } }

    public UpgradeSetState State
    {
        get { return _state; }
        set { _state = value; }
    }

    public List<StatefulRegimentUpgradeSetItem> Upgrades { get { return _upgrades; } }

    public int SortId { get { return _sortId; } }

    /// <summary>
    /// Never returns null; a set whose config had no bonus gives an empty array.
    /// </summary>
    public string[] CompletionBonus { get { if (_completionBonus == null) return new string[0]; return _completionBonus; } }

    /// <summary>
    /// An unmatched state string keeps the previous _state. This method does not set RequiredLevel,
    /// SortId or CompletionBonus; only LoadFromConfig does.
    /// </summary>
    public void LoadFromUserState(string id, ParsedRegimentUpgradeSet config)
    {
        _id = id;

        switch (config.state.ToLower())
        {
            case "open":
                _state = UpgradeSetState.Open;
                break;
            case "finished":
                _state = UpgradeSetState.Finished;
                break;
        }

        _upgrades = new List<StatefulRegimentUpgradeSetItem>();

        // After this loop the items are sorted by UpgradeSetItemId using string.CompareTo.
        // Example: ids "0","1","2","10" end up ordered "0","1","10","2".
        for (int i = 0; i < config.upgrades.Length; i++)
        {
            ParsedRegimentUpgradeSetItem upgradeSetItem = config.upgrades[i];
            StatefulRegimentUpgradeSetItem setItem = new StatefulRegimentUpgradeSetItem();
            setItem.LoadFromConfig(upgradeSetItem, id, upgradeSetItem.id);
            _upgrades.Add(setItem);
        }

        // upgrades have to be sorted alphabetically
        _upgrades.Sort((StatefulRegimentUpgradeSetItem s1, StatefulRegimentUpgradeSetItem s2) => { return s1.UpgradeSetItemId.CompareTo(s2.UpgradeSetItemId); });
    }

    /// <summary>
    /// The set starts Locked. Each upgrade becomes a Disabled item whose id and set item id are
    /// both its position as a string: "0", "1" and so on.
    /// </summary>
    public void LoadFromConfig(ParsedRegimentUpgradeSets upgradeSet)
    {
        _id = upgradeSet.id;
        _state = UpgradeSetState.Locked;
        _upgrades = new List<StatefulRegimentUpgradeSetItem>();
        _requiredLevel = upgradeSet.preconditions.unitLevel;
        _sortId = upgradeSet.sortId;

        for (int i = 0; i < upgradeSet.upgrades.Length; i++)
        {
            StatefulRegimentUpgradeSetItem setItem = new StatefulRegimentUpgradeSetItem();
            string itemKey = string.Empty + i;
            setItem.LoadFromConfig(itemKey, upgradeSet.upgrades[i], _id, itemKey);
            _upgrades.Add(setItem);
        }

        // May be null; the CompletionBonus getter turns null into an empty array.
        _completionBonus = upgradeSet.completionBonus;
    }

    private string _id;
    private UpgradeSetState _state;
    private List<StatefulRegimentUpgradeSetItem> _upgrades;
    private int _requiredLevel;
    private string[] _completionBonus;
    private int _sortId;
}
