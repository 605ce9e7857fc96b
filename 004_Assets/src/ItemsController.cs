/*
 * Owns the player's item data: a catalog of base items from config, a unit-to-item-group map, a
 * rarity-to-minimum-star-level table and three InventoryElement collections, of which only
 * Inventory aggregates copies. Configs need loading before user state, because inventory entries
 * whose base item is missing from the catalog are dropped when built. Equipping sends a request to
 * the server and immediately moves the item from Inventory to EquipedItems, returning any
 * displaced item. Gear score checks rate items by rarity and level through GearScoreController and
 * combine that with the rarity and item group rules to find upgrades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hero.Models;
using Hero.Network;
using Hero.Logging;
using Parsed.GameConfig;

public class ItemsController
{
    private Dictionary<string, Item> _items;

    private GearScoreController _gearScoreController;
    private RegimentsController _regimentsController;
    private GameModel gameModel;

    public System.Action<string> _OnItemEquip { get { return _onItemEquip; } set { _onItemEquip = value; } }
    private Dictionary<String, ClassItemMapElement> _classItemMap = new Dictionary<String, ClassItemMapElement>();
    private NoAllocationTable<string, int> _rarityStarLevelRestrictions = new NoAllocationTable<string, int>(true, true);
    public System.Action _OnPurchasedItem { get; set; }
    private System.Action<string> _onItemEquip = null;
    /// <summary>
    /// Starts as a no-op so Destroy can call it without a listener; Destroy runs it once and then
    /// sets it to null.
    /// </summary>
    private System.Action _cleanServerCommandCallbacks = () => { };

    /// <summary>
    /// Read from the global player state on every access.
    /// </summary>
    private string _playerID { get { return GameFlowManager._PlayerState.uuid; } }

    #region Constructor

    public ItemsController(
        GearScoreController gearScoreController,
        RegimentsController regimentsController,
        Server server, GameModel gameModel)
    {
        _items = new Dictionary<string, Item>();

        // Only the main inventory aggregates; each locked or equipped entry stands for one
        // stateful id.
        Inventory = new InventoryElement(this, true);
        InventoryLockedItems = new InventoryElement(this, false);
        EquipedItems = new InventoryElement(this, false);


        _gearScoreController = gearScoreController;
        _regimentsController = regimentsController;
        this.gameModel = gameModel; 
    }

    #endregion

    #region Get

    public InventoryElement Inventory { get; private set; }

    public InventoryElement EquipedItems { get; private set; }

    public InventoryElement InventoryLockedItems { get; private set; }

    public List<StatefulItem> InventoryItems {
        get {
            return Inventory == null ? null : Inventory.StateFulItemList;
        }
    }

    public List<StatefulItem> EquippedItems {
        get {
            return EquipedItems == null ? null : EquipedItems.StateFulItemList;
        }
    }

    public Dictionary<string, Item> Items()
    {
        return _items;
    }

    public List<StatefulItem> LockedRegimentItems {
        get {
            return InventoryLockedItems == null ? null : InventoryLockedItems.StateFulItemList;
        }
    }

    #endregion

    #region Initializing / Clearing

    /// <summary>
    /// Empties every table and collection, runs the cleanup callback and drops the equip listener;
    /// the InventoryElement objects stay and can be refilled.
    /// </summary>
    public void Destroy()
    {
        Clear();
        if (_cleanServerCommandCallbacks != null)
            _cleanServerCommandCallbacks();
        _cleanServerCommandCallbacks = null;
        _onItemEquip = null;
    }

    public void Clear()
    {
        _items.Clear();
        _classItemMap.Clear();
        _rarityStarLevelRestrictions.Clear(); 
        if (Inventory != null)
            Inventory.Clear();
        if (InventoryLockedItems != null)
            InventoryLockedItems.Clear();
        if (EquipedItems != null)
            EquipedItems.Clear();
    }

    /// <summary>
    /// A config whose id is already in the catalog is skipped, so the first definition of an id is
    /// kept across calls.
    /// </summary>
    public void LoadItemConfigs(IEnumerable<ParsedConfigItem> parsedItems)
    {
        foreach(ParsedConfigItem prItem in parsedItems)
        {
            if(! _items.ContainsKey(prItem.id))
            {
                Item item = new Item();
                item.LoadFromConfig(prItem);
                this._items.Add(item._Id, item);
            }
        }
    }

    /// <summary>
    /// Copies the entries into the controller's own dictionary, so adding or removing keys in the
    /// passed dictionary later has no effect here.
    /// </summary>
    public void LoadRegimentItemsFromConfig(Dictionary<string, ClassItemMapElement> configClassItems)
    {
        this._classItemMap.Clear();
        foreach(string key in configClassItems.Keys)
        {
            _classItemMap.Add(key, configClassItems[key]);
        }
    }

    public void LoadRarityLevelRestrictionsFromConfig(ParsedRarityConfig[] parsedRarityConfigs)
    {
        this._rarityStarLevelRestrictions.Clear();
        foreach(var config in parsedRarityConfigs)
        {
            string rarity = config.rarity;
            int minLevel = config.minRegimentStarLevel;
            _rarityStarLevelRestrictions.Add(rarity, minLevel);
        }
    }

    /// <summary>
    /// Rebuilds both collections from scratch and leaves EquipedItems untouched. The purchase
    /// listener, if set, fires once after both are rebuilt.
    /// </summary>
    public void LoadItemsFromUserState(Dictionary<string, JsonParsedItemState> itemStates, Dictionary<string, JsonParsedItemState> lockedItems)
    {
        Inventory.Clear();
        Inventory.CreateAll(itemStates);

        InventoryLockedItems.Clear();
        InventoryLockedItems.CreateAll(lockedItems);

        if (_OnPurchasedItem != null)
            _OnPurchasedItem();
    }

    /// <summary>
    /// On a partial reload each equipped entry is added back to Inventory, merging with any group
    /// of the same item id and level. On a full reload equipped entries are discarded.
    /// </summary>
    public void StoreAllItems(bool fullStateReload)
    {
        if (!fullStateReload)
        {
            for (int i = 0; i < EquipedItems.AggregatedItemList.Count; i++)
            {
                Inventory.Add(EquipedItems.AggregatedItemList[i]);
            }
        }

        EquipedItems.Clear();
    }

    public void EquipItem(StatefulRegiment regiment, StatefulItem item)
    {
        if (regiment == null || item == null) { return; }

        if (regiment.IsItemEquipped(item))
            return;

        // Send equip request to server
        string userid = IdentityPreferences.GetIdentity("userId");
        var equipItemRequest = new EquipItem(userid, regiment.id, item._Id);

        // The server callback only logs; the local moves below run right after sending, without
        // waiting for a response.
        GameFlowManager._NetworkPopupSender.SendWithDiff(equipItemRequest, gameModel, () => {
            DebugLog.Info("Recevied Server Response for EquipItem");
        }, 5000, null);

        // Take item from inventory and assign it to the regiment
        if (regiment.IsSlotFilled(item._Slot))
        {
            var currentEquipItem = regiment._Items[item._Slot];
            UnEquipItem(currentEquipItem);
            regiment.Unequip(item._Slot);
        }

        // From an aggregated group this takes a single copy and leaves the rest in Inventory.
        StatefulItem reItem = TakeInventoryItem(item._Id);
        regiment.Equip(reItem);

        // Call item equip callback if available
        if (_onItemEquip != null)
            _onItemEquip(item._Id);
    }

    /// <summary>
    /// Moves one stateful id from Inventory into EquipedItems and repoints the item's Inventory
    /// reference. Returns null and logs when the id is not in Inventory.
    /// </summary>
    public StatefulItem TakeInventoryItem(string statefulItemID)
    {
        InventoryElement.InventoryItem invItem = Inventory.Remove(statefulItemID);
        if (invItem != null)
        {
            invItem.ItemState.Inventory = EquipedItems;
            EquipedItems.Add(invItem);
        }
        else
            DebugLog.Error("Inventory is out of synch, '{0}' was not in the list", statefulItemID);

        return invItem == null ? null : invItem.ItemState;
    }

    /// <summary>
    /// Equipped entries are not aggregated, so the first id identifies the entry. It is removed
    /// from EquipedItems and added to Inventory, where it can merge with a matching group. An item
    /// with no ids is only logged.
    /// </summary>
    private void UnEquipItem(StatefulItem item)
    {
        List<string> ids = item.GetIds();
        string firstID = (ids != null && ids.Count > 0) ? ids[0] : null;

        if (firstID != null)
        {
            InventoryElement.InventoryItem invItem = EquipedItems.Remove(firstID);
            if (invItem != null)
            {
                invItem.ItemState.Inventory = Inventory;
                Inventory.Add(invItem);
            }
        }
        else
            DebugLog.Error("Item '{0}' could not be unequip", item._Id);
    }

    public void DestroyInventoryItem(StatefulItem item, List<string> ids)
    {
        Inventory.DestroyItems(item, ids);
    }

    #endregion

    #region Get

    public Item GetItem(string itemID)
    {
        if (_items.ContainsKey(itemID))
            return _items[itemID];
        // write warning to log - invalid item...
        DebugLog.Warning("Item Controller - access invalid item data. ID: {0}", itemID);

        return null;
    }

    /// <summary>
    /// Searches Inventory, then EquipedItems, then InventoryLockedItems. On a hit, the item's
    /// Inventory reference is pointed at the collection it was found in.
    /// </summary>
    public StatefulItem GetStatefulItem(string statefulItemID)
    {
        StatefulItem item = GetUnlockedItem(statefulItemID);

        if (item == null)
        {
            item = InventoryLockedItems.StateFulItemList.Find(i => i.ContainsId(statefulItemID));

            if (item != null)
                item.Inventory = InventoryLockedItems;
        }

        return item;
    }

    public StatefulItem GetInventoryItem(string statefulItemID)
    {
        StatefulItem item = Inventory.StateFulItemList.Find(i => i.ContainsId(statefulItemID));
        if (item != null)
            item.Inventory = Inventory;

        return item;
    }

    public StatefulItem GetUnlockedItem(string statefulItemID)
    {
        StatefulItem item = GetInventoryItem(statefulItemID);

        if (item == null)
            item = GetEquipedItem(statefulItemID);

        return item;
    }

    public StatefulItem GetEquipedItem(string statefulItemID)
    {
        StatefulItem item = EquipedItems.StateFulItemList.Find(i => i.ContainsId(statefulItemID));

        if (item != null)
            item.Inventory = EquipedItems;

        return item;
    }

    /// <summary>
    /// Builds a standalone level-1 StatefulItem with a fixed id string; it is not added to any
    /// collection.
    /// </summary>
    public StatefulItem GetStatefulItemFromReward(string id)
    {
        Item baseItem = GetItem(id);
        StatefulItem statefulItemInstance = new StatefulItem("invalidFromReward", baseItem);
        statefulItemInstance._Level = 1;
        return statefulItemInstance;
    }

    /// <summary>
    /// Runs both the rarity check and the item group check; callers judge the combined result
    /// through IsValid.
    /// </summary>
    public ItemEquipmentValidationResult CanRegimentEquipItem(StatefulRegiment regiment, Item item)
    {
        ItemEquipmentValidationResult result = new ItemEquipmentValidationResult()
        {
            _HasCorrectStarLevelForRarity = CanEquipRarity(item._Rarity, regiment._StarLevel),
            _IsCorrectItemGroup = CanEquipItemGroup(regiment.id, item)
        };
        return result;
    }

    /// <summary>
    /// Example: with a rarity minimum of 3, a star-3 regiment passes and a star-2 one fails. An
    /// unlisted rarity logs an error and fails.
    /// </summary>
    public bool CanEquipRarity(string itemRarity, int regimentStarLevel)
    {
        if(_rarityStarLevelRestrictions.ContainsKey(itemRarity))
        {
            int itemMinimumLevel = _rarityStarLevelRestrictions[itemRarity];
            return itemMinimumLevel <= regimentStarLevel;
        }
        DebugLog.Error("ItemsController.CanEquipRarityWithRegimentLevel: No rarity {0} defined.",itemRarity);
        return false;
    }

    /// <summary>
    /// Same recursive construction as in InventoryElement, including one StatefulItem per nested
    /// evolution, but the result gets no Inventory reference.
    /// </summary>
    public StatefulItem CreateStatefulItem(string statefulID, ParsedItemState itemState)
    {
        Item baseItem = GetItem(itemState.GetItemId());
        if (baseItem != null)
        {
            StatefulItem evolvedItem = GetEvolutionItemIfDefined(statefulID, itemState);
            StatefulItem statefulItem = new StatefulItem(statefulID, itemState, baseItem, evolvedItem);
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

    public int GetRequiredStarLevelForRarity(string itemRarity)
    {
        int requiredLevel = 0; // indicating that there is no info
        _rarityStarLevelRestrictions.TryGetValue(itemRarity, out requiredLevel);
        return requiredLevel;
    }

    /// <summary>
    /// Walks the table's Keys and Values by shared index. Example: minimums {A:1, B:3} with star
    /// level 2 give only A.
    /// </summary>
    public List<string> UsableItemRaritiesForStarLevel(int starLevel)
    {
        List<string> output = new List<string>();
        for(int i=0; i< _rarityStarLevelRestrictions.Keys.Count;++i)
        {
            if (_rarityStarLevelRestrictions.Values[i] <= starLevel)
                output.Add(_rarityStarLevelRestrictions.Keys[i]);
        }
        return output;
    }

    /// <summary>
    /// Lists inventory items whose slot matches and whose base item group equals the unit's group
    /// for that slot; the "all" group gets no special case here. An unknown unit id makes the map
    /// lookup throw KeyNotFoundException.
    /// </summary>
    public List<StatefulItem> EquippableItems(string unitId, ItemSlot slot)
    {
        List<StatefulItem> output = new List<StatefulItem>();
        string matchingItemGroup = _classItemMap[unitId].GetItemGroup(slot);

        for(int i = 0; i < InventoryItems.Count; ++i)
        {
            var item = InventoryItems[i];
            if(item._Slot == slot && item._BaseItem._ItemGroup == matchingItemGroup)
            {
                output.Add(item);
            }
        }

        return output;
    }

    /// <summary>
    /// An empty group only logs a warning and still goes on to the map lookup. The "all" group
    /// passes for every unit before the map is consulted, so only other groups require the unit to
    /// be in the map.
    /// </summary>
    private bool CanEquipItemGroup(string unitId, Item item)
    {
        if(string.IsNullOrEmpty(item._ItemGroup))
        {
            DebugLog.Warning("ItemController - Item group is empty, nobody can equip it. ID: {0} , group: {1}", item._Id, item._ItemGroup);
        }
        if(item._ItemGroup == "all")
        {
            return true;
        }
        return _classItemMap[unitId].CanEquipItem(item);
    }

  

    /// <summary>
    /// Class names are collected only for groups other than "all"; an "all" item yields an empty
    /// list.
    /// </summary>
    public IEnumerable<string> GetUnitsAbleToEquipItem(Item item)
    {
        List<string> results = new List<string>();

        if (item._ItemGroup != "all")
        {
            foreach (string className in _classItemMap.Keys)
            {
                if (_classItemMap[className].CanEquipItem(item)) { results.Add(className); }
            }
        }

        return results;
    }


    // evolve or level up actions for unlocked items

    public void UpgradeUserItemState(string statefulItemID, int newLevel)
    {
        // new level 1 is only used for evolved items,
        // normal `level 1` items are created with a different method
        if (newLevel == 1)
        {
            EvolveUserItemState(statefulItemID);
        }
        else
        {
            LevelUpUserItemState(statefulItemID, newLevel);
        }
    }

    /// <summary>
    /// Only ever raises the level: at level 4, newLevel 3 leaves it at 4. Lookup covers Inventory
    /// and EquipedItems only, so locked items are reported as missing.
    /// </summary>
    protected void LevelUpUserItemState(string statefulItemID, int newLevel)
    {
        StatefulItem target = GetUnlockedItem(statefulItemID);
        if (target == null)
        {
            DebugLog.Warning("The item with the ID \"{0}\" is not in the users item list and thusly can't be upgraded!", statefulItemID);
            return;
        }
        if (newLevel > target._Level)
        {
            target._Level = newLevel;
        }
    }

    /// <summary>
    /// Uses the same lookup as leveling, so locked items are not reached.
    /// </summary>
    protected void EvolveUserItemState(string statefulItemID)
    {
        StatefulItem target = GetUnlockedItem(statefulItemID);

        if (target == null)
        {
            DebugLog.Warning("The item with the ID \"{0}\" is not in the users item list and thus can't be evolved!", statefulItemID);
            return;
        }

        target.Evolve();
    }
    #endregion

    #region Item Gear Score
    /// <summary>
    /// Returns 1 if any inventory item the regiment can equip in the same slot scores higher;
    /// otherwise -1 if at least one scores lower; otherwise 0. Once 1 is set it is never replaced,
    /// and breakIfBiggerScoreFound only ends the scan early. Example: item score 50 against
    /// same-slot scores 40 and 60 gives 1; against 40 and 50 it gives -1.
    /// </summary>
    public int CompareGearScoreToInventory(StatefulRegiment regiment, StatefulItem item, bool breakIfBiggerScoreFound = false, string playerID = null)
    {
        if (playerID == null)
            playerID = _playerID;

        int scoreDiffResult = 0;
        int itemScore = _gearScoreController.GetItemsGearScore(item._BaseItem._Rarity, item._Level);

        var allInventoryItems = Inventory.StateFulItemList;
        for (int i = 0; i < allInventoryItems.Count; ++i)
        {
            var checkItem = allInventoryItems[i];

            if (CanRegimentEquipItem(regiment, checkItem._BaseItem).IsValid() && checkItem._Slot == item._Slot)
            {
                int checkScore = _gearScoreController.GetItemsGearScore(checkItem._BaseItem._Rarity, checkItem._Level);

                if (checkScore > itemScore)
                {
                    scoreDiffResult = 1;
                    if (breakIfBiggerScoreFound)
                        break;                    
                }
                else if (checkScore < itemScore && scoreDiffResult != 1)
                {
                    scoreDiffResult = -1;
                }
            }
        }

        return scoreDiffResult;
    }

    /// <summary>
    /// Compares against the first equipped item in the same slot: 1 if the given item scores
    /// higher, -1 if lower, and 0 when scores are equal or the slot is empty.
    /// </summary>
    public int CompareGearScoreToEquipped(StatefulRegiment regiment, StatefulItem item, string playerID = null)
    {
        if (playerID == null)
            playerID = _playerID;

        int comparingResult = 0;
        int itemScore = _gearScoreController.GetItemsGearScore(item._BaseItem._Rarity, item._Level);

        foreach (var checkItem in regiment._Items.Values)
        {
            if (checkItem._Slot == item._Slot)
            {
                int checkItemScore = _gearScoreController.GetItemsGearScore(checkItem._BaseItem._Rarity, checkItem._Level);

                if (itemScore > checkItemScore)
                {
                    comparingResult = 1;
                }
                else if (itemScore < checkItemScore)
                {
                    comparingResult = -1;
                }
                break;
            }
        }

        return comparingResult;
    }

    /// <summary>
    /// True as soon as one inventory item passes ItemIsBetterInSomeRegiment.
    /// </summary>
    public bool InventoryHaveBetterItemForAnyRegiment()
    {
        var allItems = Inventory.StateFulItemList;
        for (int i = 0; i < allItems.Count; ++i)
        {
            var item = allItems[i];
            if (ItemIsBetterInSomeRegiment(item))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// For each player regiment, true when the regiment can equip the item and the item either
    /// outscores the equipped item in its slot or that slot is empty.
    /// </summary>
    public bool ItemIsBetterInSomeRegiment(StatefulItem item, string playerID = null)
    {
        if (playerID == null)
            playerID = _playerID;

        int itemScore = _gearScoreController.GetItemsGearScore(item._BaseItem._Rarity, item._Level);
        for(int regIndex = 0; regIndex < _regimentsController.PlayerRegiments.Count; ++regIndex)
        {
            var regiment = _regimentsController.PlayerRegiments[regIndex];
            foreach (var checkItem in regiment._Items.Values)
            {
                ItemEquipmentValidationResult result = CanRegimentEquipItem(regiment, item._BaseItem);
                if (result.IsValid() && checkItem._Slot == item._Slot)
                {
                    int checkItemScore = _gearScoreController.GetItemsGearScore(checkItem._BaseItem._Rarity, checkItem._Level);
                    
                    if (itemScore > checkItemScore)
                        return true;
                }
            }
            if (! regiment._Items.ContainsKey(item._Slot))
            {
                var result = CanRegimentEquipItem(regiment, item._BaseItem);
                if (result.IsValid())
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks each inventory item the regiment may equip. An empty slot for it, or a higher score
    /// than the item already in that slot, gives true.
    /// </summary>
    public bool InventoryHaveBetterItemInSomeSlot(StatefulRegiment regiment, string playerID = null)
    {
        if (playerID == null)
            playerID = _playerID;

        var allItems = Inventory.StateFulItemList;

        for (int ii = 0; ii < allItems.Count; ++ii)
        {
            StatefulItem item = allItems[ii];

            if (CanRegimentEquipItem(regiment, item._BaseItem).IsValid())
            {
                if (!regiment._Items.ContainsKey(item._Slot))
                {
                    return true;
                }
                else
                {
                    int itemScore = _gearScoreController.GetItemsGearScore(item._BaseItem._Rarity, item._Level);
                    StatefulItem checkItem = regiment._Items[item._Slot];
                    int checkItemScore = _gearScoreController.GetItemsGearScore(checkItem._BaseItem._Rarity, checkItem._Level);

                    if (itemScore > checkItemScore)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Lists regiments that pass the rarity and group rules, without looking at slots or scores.
    /// </summary>
    public List<StatefulRegiment> GetRegimentsAbleToEquip(StatefulItem item)
    {
        var regiments = new List<StatefulRegiment>();

        for (int regIndex = 0; regIndex < _regimentsController.PlayerRegiments.Count; ++regIndex)
        {
            var regiment = _regimentsController.PlayerRegiments[regIndex];

            if(CanRegimentEquipItem(regiment, item._BaseItem).IsValid())
            {
                regiments.Add(regiment);
            }
        }
        return regiments;
    }

    /// <summary>
    /// Both ids are resolved across all three collections and have to exist, since the found items
    /// are dereferenced directly. Equal scores give false.
    /// </summary>
    public bool IsItemBetterThanItem(string itemId, string compareToId)
    {
        var itemA = GetStatefulItem(itemId);
        var score1 = _gearScoreController.GetItemsGearScore(itemA._BaseItem._Rarity, itemA._Level);
        var itemB = GetStatefulItem(compareToId);
        var score2 = _gearScoreController.GetItemsGearScore(itemB._BaseItem._Rarity, itemB._Level);
        return score1 > score2;
    }
    #endregion
}
