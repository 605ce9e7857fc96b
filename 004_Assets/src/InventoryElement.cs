/*
 * Keeps one collection of a player's stateful items in three parallel structures: a key-to-entry
 * dictionary, an entry list and a list of the StatefulItem objects. Every add and remove updates
 * all three together. In aggregated mode the key combines base item id and level, so copies with
 * the same id and level share one entry whose id list grows; otherwise the key is the stateful id.
 * Items moving between collections go through Remove and Add, which split groups and merge them
 * again as needed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InventoryElement
{
    /// <summary>
    /// Pairs the parsed state that holds the entry's id list and key with the StatefulItem built
    /// from it.
    /// </summary>
    public class InventoryItem
    {
        public ParsedItemState ParsedItem;
        public StatefulItem ItemState;
    }

    private ItemsController _ctrl;

    public InventoryElement(ItemsController ctrl, bool aggregated)
    {
        AggregatedItemList = new List<InventoryItem>();
        AggregatedItemsDict = new Dictionary<string, InventoryItem>();
        StateFulItemList = new List<StatefulItem>();
        Aggregated = aggregated;
        _ctrl = ctrl;
    }

    public List<InventoryItem> AggregatedItemList { get; private set; }

    public Dictionary<string, InventoryItem> AggregatedItemsDict { get; private set; }

    public List<StatefulItem> StateFulItemList { get; private set; }

    public bool Aggregated { get; private set; }

    public void Clear()
    {
        AggregatedItemList.Clear();
        AggregatedItemsDict.Clear();
        StateFulItemList.Clear();
    }

    public void CreateAll(Dictionary<string, JsonParsedItemState> data)
    {
        foreach (var idAndItemState in data)
        {
            CreateItem(idAndItemState.Key, idAndItemState.Value);
        }
    }

    public void CreateItem(string id, ParsedItemState parsedItem)
    {
        string key = null;
        // Example: in aggregated mode, two parsed items with the same item id at level 2 get the
        // same key, so the second only appends its id to the first entry's list.
        if (Aggregated)
            key = StatefulItem.CreateKey(parsedItem.GetItemId(), parsedItem.GetLevel());
        else
            key = id;

        // In non-aggregated mode this branch is never taken, so a repeated id reaches
        // Dictionary.Add below, which throws for a duplicate key.
        if (Aggregated && AggregatedItemsDict.ContainsKey(key))
            AggregatedItemsDict[key].ParsedItem.GetIds().Add(id);
        else
        {
            AggregatedItemState aggregatedItemState = new AggregatedItemState
            {
                key = key,
                ids = new List<string>() { id },
                itemId = parsedItem.GetItemId(),
                availableAt = parsedItem.GetAvailableAt(),
                createdAt = parsedItem.GetCreatedAt(),
                evolution = parsedItem.GetEvolution(),
                level = parsedItem.GetLevel()
            };

            InventoryItem item = new InventoryItem
            {
                ParsedItem = aggregatedItemState,
                ItemState = CreateStatefulItem(id, aggregatedItemState)
            };
            // A null StatefulItem means the controller does not know the base item id, and the
            // entry is then left out of all three structures.
            if (item.ItemState == null)
                return;
            item.ItemState.Inventory = this;

            AggregatedItemsDict.Add(key, item);
            AggregatedItemList.Add(item);
            StateFulItemList.Add(item.ItemState);
        }
    }

    /// <summary>
    /// Applies the same key rule as CreateItem but reads id and level from the StatefulItem's own
    /// parsed state, so a changed level yields a new key.
    /// </summary>
    private string GetItemKey(StatefulItem item)
    {
        string key = null;
        if (Aggregated)
            key = StatefulItem.CreateKey(item.ItemState.GetItemId(), item.ItemState.GetLevel());
        else
            key = item._Id;

        return key;
    }

    /// <summary>
    /// When a matching aggregated entry already exists, only the incoming ids are merged into it
    /// and the passed InventoryItem object is not stored.
    /// </summary>
    public void Add(InventoryItem item)
    {
        string key = GetItemKey(item.ItemState);
        item.ParsedItem.SetKey(key);

        InventoryItem existingInventoryItem = null;
        if (Aggregated && AggregatedItemsDict.TryGetValue(key, out existingInventoryItem))
            existingInventoryItem.ParsedItem.GetIds().AddRange(item.ParsedItem.GetIds());
        else
        {
            AggregatedItemsDict.Add(key, item);
            AggregatedItemList.Add(item);
            StateFulItemList.Add(item.ItemState);
        }
    }

    /// <summary>
    /// Takes the item out, splitting one copy off an aggregated group, sets its level, re-keys it
    /// in aggregated mode and adds it back, where it may join an existing group. Example: of three
    /// level-2 copies, upgrading one to 3 leaves two under the level-2 key and one under the
    /// level-3 key.
    /// </summary>
    public void UpgradeItem(StatefulItem item, int value)
    {
        InventoryItem cItem = Remove(item._Id);

        if (cItem != null)
        {
            cItem.ItemState.ItemState.SetLevel(value);
            if (Aggregated)
                cItem.ItemState.ItemState.SetKey(StatefulItem.CreateKey(cItem.ItemState.ItemState.GetItemId(), value));
            Add(cItem);
        }
        else
            DebugLog.Error("Could not remove item '{0}'", item._Id);
    }

    /// <summary>
    /// Finds the entry whose ids contain the given id. A non-aggregated entry, or one holding a
    /// single id, is removed from all three structures and returned. A larger aggregated entry
    /// stays, and RemoveAndCloneItem yields a separate StatefulItem for that id, wrapped in a new
    /// InventoryItem. Returns null and logs an error when the id is absent or a step fails.
    /// </summary>
    public InventoryItem Remove(string statefulItemID)
    {
        InventoryItem aggrItem = AggregatedItemList.Find(i => i.ItemState.ContainsId(statefulItemID));
        InventoryItem invItem = null;
        if (aggrItem != null)
        {
            if (!Aggregated || aggrItem.ItemState.Amount() == 1)
            {
                string key = GetItemKey(aggrItem.ItemState);
                if (AggregatedItemsDict.Remove(key))
                {
                    AggregatedItemList.Remove(aggrItem);
                    StateFulItemList.Remove(aggrItem.ItemState);
                    invItem = aggrItem;
                }
                else
                    DebugLog.Error("InventoryElement is out of synch '{0}' was not in the list.", statefulItemID);
            }
            else
            {
                StatefulItem item = aggrItem.ItemState.RemoveAndCloneItem(statefulItemID);
                if (item != null)
                {
                    invItem = new InventoryItem()
                    {
                        ParsedItem = item.ItemState,
                        ItemState = item
                    };
                }
                else
                    DebugLog.Error("Inventory is out of synch. Item with id '{0}' could not be cloned.", statefulItemID);
            }
        }
        else
            DebugLog.Error("InventoryElement is out of synch '{0}' was not in the list.", statefulItemID);

        return invItem;
    }

    /// <summary>
    /// Finds the entry by key, or by searching ids when no key is produced. It then removes every
    /// listed id from the entry's id list and drops the entry from all three structures once no ids
    /// remain.
    /// </summary>
    public void DestroyItems(StatefulItem item, List<string> ids)
    {
        InventoryItem invItem = null;
        string key = GetItemKey(item);

        if (key != null)
            AggregatedItemsDict.TryGetValue(key, out invItem);
        else
            invItem = AggregatedItemList.Find(i => i.ItemState.GetIds().Contains(item._Id));

        if (invItem != null)
        {
            List<string> ownedIds = invItem.ItemState.GetIds();
            ownedIds.RemoveAll(id => ids.Contains(id));
            if (ownedIds == null || ownedIds.Count == 0)
            {
                AggregatedItemsDict.Remove(key);
                AggregatedItemList.Remove(invItem);
                StateFulItemList.Remove(invItem.ItemState);
            }
        }
        else
            DebugLog.Error("Could not find item '{0}' to destroy it...", item._Id);
    }

    /// <summary>
    /// Builds a StatefulItem on the controller's base item and, recursively through
    /// GetEvolutionItemIfDefined, one more StatefulItem for each nested evolution state, all
    /// sharing the same stateful id. An unknown base item gives null; an unknown evolution only
    /// leaves evolvedItem null.
    /// </summary>
    private StatefulItem CreateStatefulItem(string statefulID, ParsedItemState itemState)
    {
        Item baseItem = _ctrl.GetItem(itemState.GetItemId());
        if (baseItem != null)
        {
            StatefulItem evolvedItem = GetEvolutionItemIfDefined(statefulID, itemState);
            StatefulItem statefulItem = new StatefulItem(statefulID, itemState, baseItem, evolvedItem);
            statefulItem.Inventory = this;
            return statefulItem;
        }
        else
        {
            DebugLog.Error("ItemsController - Invalid item in playerState. Unknown base item: {0}",
                itemState.GetItemId());
            return null;
        }
    }

    private StatefulItem GetEvolutionItemIfDefined(string statefulID, ParsedItemState baseItemState)
    {
        if (baseItemState.GetEvolution() != null)
        {
            return CreateStatefulItem(statefulID, baseItemState.GetEvolution());
        }
        else
        {
            return null;
        }
    }
}
