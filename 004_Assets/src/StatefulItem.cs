/*
 * Per-user state of an item. It joins a shared base Item to a ParsedItemState that holds the
 * item's ids and level, an ItemWaiting record, an optional evolution item and a level-change
 * callback. One StatefulItem can stand for several ids. _Id, GetIds, Amount and ContainsId fall
 * back to the constructor id when the state has no id list. Level changes go through
 * Inventory.UpgradeItem, so Inventory has to be set before _Level is assigned.
 */
using System;
using System.Collections.Generic;
using BattleExtension.Configuration;
using HeroLinq;

/// <summary>
/// Item that holds all global info about an item like the level and why the user has and the item
/// This represent the user-specific information and what changes dynamically for each user
/// </summary>
public class StatefulItem
{
    /// <summary>
    /// Each public constructor chains here, so every new item starts with its own ItemWaiting.
    /// </summary>
    private StatefulItem() 
    {
        _waiting = new ItemWaiting();
    }

    /// <summary>
    /// A fresh item gets an aggregated state holding only this id, at level 1.
    /// </summary>
    public StatefulItem(string id, Item baseItem)
        : this()
    {
        _id = id;
        _baseItem = baseItem;
        ItemState = new AggregatedItemState
        {
            ids = new List<string> { _id },
            level = 1

        };
    }

    public StatefulItem (string id, ParsedItemState itemState, Item baseItem, StatefulItem evolution)
        :this()
    {
        _id = id;
        ItemState = itemState;
        _baseItem = baseItem;
        Init(itemState, evolution);        
    }

    public ParsedItemState ItemState { get; private set; }

    public InventoryElement Inventory { get; set; }

    /// <summary>
    /// Returns the state's first id when a non-empty list exists, otherwise the constructor id.
    /// Example: constructed with "a" while the state lists ["b","c"], it returns "b".
    /// </summary>
    public string _Id {
        get {
            var ids = ItemState == null ? null : ItemState.GetIds();
            return ids != null && ids.Count > 0 ? ids[0] : _id;
        }
    }

	public Item _BaseItem
	{
		get { return _baseItem; }
	}

	public ItemSlot _Slot
	{
        get { return _baseItem._Slot; }
	}

	public Action<StatefulItem> _OnLevelChange 
	{ 
		get 
		{
			return _onLevelChange;
		} 
		set 
		{
			_onLevelChange = value;
		}
	}
	
    public StatefulItem _Evolution
    {
        get { return _evolution; }
        set { _evolution = value; }
    }
	
	public ItemWaiting _Waiting 
	{
		get { return _waiting; }
	}

    /// <summary>
    /// Example: CreateKey("x", 3) gives "x.3".
    /// </summary>
    public static string CreateKey(string id, int level)
    {
        return string.Format("{0}.{1}", id, level);
    }

    public string Key
    {
        get { return ItemState == null ? null : ItemState.GetKey(); }
    }

    public List<string> GetIds()
    {
        var ids = ItemState.GetIds();
        return ids != null ? ids : new List<string> { _Id };
    }

    public int Amount()
    {
        // A null id list counts as a single item.
        return ItemState.GetIds() == null ? 1 : ItemState.GetIds().Count;
    }

    public bool ContainsId(string id)
    {
        return ItemState.GetIds() == null ? id == _id : ItemState.GetIds().Contains(id);
    }

    public int _Level 
    {
        get
        {
            return ItemState.GetLevel();
        }
        set 
        {
            // Assigning the current level does nothing. Any other value goes to
            // Inventory.UpgradeItem before the callback fires.
            if(value != ItemState.GetLevel()) 
            {
                Inventory.UpgradeItem(this, value);

                if(_onLevelChange != null)
                {
					_onLevelChange(this);
                }
            }
        }
    }

    public StatefulItem RemoveAndCloneItem(string id)
    {
        StatefulItem item = null;
        // Returns null and logs an error when CloneForId finds no state for the id. Otherwise the
        // new item shares this item's base item and evolution.
        var state = (ItemState as AggregatedItemState).CloneForId(id);
        if (state != null)
        {
            item = new StatefulItem(id, state, _baseItem, _evolution);
        }
        else
        {
            DebugLog.Error("Trying to clone out id {0}, but was not present of stateful item", id);
        }
        return item;
    }

	/// <summary>
	/// Shallow copy: ItemState, the ItemWaiting instance and the evolution are shared with the
	/// source, and Inventory is not copied.
	/// </summary>
	public void CopyFrom(StatefulItem itemToCopyFrom)
	{
        this._id       = itemToCopyFrom._id;
		this._baseItem = itemToCopyFrom._baseItem;
        this.ItemState = itemToCopyFrom.ItemState;
		this._onLevelChange = itemToCopyFrom._onLevelChange;
		this._waiting = itemToCopyFrom._waiting;
		this._evolution = itemToCopyFrom._evolution;
	}

    public void Init(ParsedItemState itemState, StatefulItem evolution)
    {
        ItemState     = itemState;
        _evolution = evolution;
    }
	
	public void Evolve()
	{
		// After this call, _evolution points at the evolution's own evolution.
		CopyFrom(_evolution);
	}

	public IUnitStats ApplyItemStats(IUnitStats stats)
    {
        return ApplyItemStats(stats, -1);
    }

    public IUnitStats ApplyItemStats(IUnitStats stats, int level)
	{
        // A negative level means the item's current level.
        if (level < 0) level = ItemState.GetLevel();

		HashedUnitStats newUnit = new HashedUnitStats(stats);

        // Entries in _Stats are 1-based by level, so level 2 uses the entry at index 1. When there
        // are fewer entries than the level, the copy is returned without any bonus.
        if (_baseItem._Stats.Count() >= level)
        {
            HashedUnitStats itemStats = new HashedUnitStats(_baseItem._Stats.ToArray()[level - 1]);

            foreach (NewAffectedStats key in newUnit.GetStatsKeys())
            {
                newUnit.setStat(key, newUnit.getStat(key) + itemStats.getStat(key));
            }
        }
		return newUnit;
	}
	
	public void FinishWaiting()
	{
		// Resets the type to None, the time to 0 and the flag to false. StartWaiting sets the same
		// three fields.
		_waiting._Type = ItemWaitingType.None;
		_waiting._AvailableAt = 0;
		_waiting._IsWaiting = false;
	}
	
	public bool IsWaiting()
	{
		return _waiting._IsWaiting;
	}
	
	public bool IsWaitingOfType(ItemWaitingType type)
	{
		// Compares only the type, not _IsWaiting.
		return _waiting._Type == type;
	}
	
	public ItemWaiting GetWaiting()
	{
		return this._waiting;
	}
	
	public void StartWaiting(ItemWaitingType type, int availableAt)
	{
		_waiting._AvailableAt = availableAt;
		_waiting._Type = type;
		_waiting._IsWaiting = true;
	}

	private string _id = string.Empty;
    private Item _baseItem;
    private Action<StatefulItem> _onLevelChange;
    private ItemWaiting _waiting;
    private StatefulItem _evolution;
}
