using System;
using System.Collections.Generic;
using System.Linq;
using Hero.Models;
using Hero.Network;
using Parsed.GameConfig;

/// <summary>
/// Forging: what taking an item to its next level costs (the config's base value for the item's group times the
/// rarity's scalar table at the item's level) and how long it takes, whether it can be afforded, the items
/// being forged (from the user's state queue) until their time has come, instant finishing and what destroying
/// an item gives back.
/// </summary>
public class ItemFusionController
{
    private ScalarTablesController _scalarTables;
    private ItemUpgradeConversionRates _rates;
    private ItemsController _items;
    private SupplyController _supplies;
    private InstantCurrencyController _instantCurrency;
    private GameModel _gameModel;
    /// <summary>
    /// A queue of items being forged, keyed by stateful item id.
    /// </summary>
    private UpgradeQueue<ItemFusionQueueItem> _runningQueue = new UpgradeQueue<ItemFusionQueueItem>("itemfusion");

    public Action<string> _OnFusionStarted;
    public Action<string> _OnFusionCompleted;
    public Action<StatefulItem> _OnItemDisenchanted;

    public string _ResourceForUpgrading
    {
        get { return _rates.ResourceType; }
    }

    public void Init(ScalarTablesController scalarTables, ItemUpgradeConversionRates rates, ItemsController items, TimerController timerController,
        SupplyController supplies, InstantCurrencyController instantCurrency, Server server, GameModel gameModel)
    {
        _scalarTables = scalarTables;
        _rates = rates;
        _items = items;
        _supplies = supplies;
        _instantCurrency = instantCurrency;
        _gameModel = gameModel;
        _runningQueue.Init(timerController);
        // Timed completions take the same path as instant finishes.
        _runningQueue._OnQueuedItemCompleted = OnFusionCompleted;
    }

    public void LoadRaritiesFromConfig(ParsedRarityConfig[] rarities)
    {
        // Forging costs and durations come per rarity from the item conversion rates; the rarities' own config
        // (the regiment star level an item needs) is the items controller's.
    }

    public void ContinueItemFusingFromUserState(Dictionary<string, JsonParsedItemState> queuedItemStates)
    {
        // Cleared first; a null state leaves nothing forging.
        _runningQueue.Clear();
        if (queuedItemStates == null)
        {
            return;
        }

        int now = TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);
        foreach (KeyValuePair<string, JsonParsedItemState> pair in queuedItemStates)
        {
            StatefulItem item = _items.GetStatefulItem(pair.Key);
            // Unknown ids are skipped, and so are forgings whose time has already passed
            // (availableAt <= now); neither is queued.
            if (item == null || pair.Value.availableAt <= now)
            {
                continue;
            }

            item.StartWaiting(ItemWaitingType.Forging, pair.Value.availableAt);
            // The level stored in the state is the level being forged to.
            _runningQueue.Add(pair.Key, new ItemFusionQueueItem(pair.Key, pair.Value.level, pair.Value.createdAt, pair.Value.availableAt));
        }
    }

    /// <summary>
    /// Starts forging the item to its next level: it waits in the queue for the upgrade's duration; the backend
    /// takes the price and answers with the resources and queues.
    /// </summary>
    public void UpgradeItem(string statefulItemId)
    {
        StatefulItem item = _items.GetStatefulItem(statefulItemId);
        int now = TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);
        // Duration at the current level: now 1000 and a duration of 3600 give availableAt 4600.
        int availableAt = now + GetUpgradeDuration(item, item._Level);

        // The wait and queue entry start locally before the request is sent; the backend's answer
        // comes as a diff.
        item.StartWaiting(ItemWaitingType.Forging, availableAt);
        // The queue entry holds the target level, one above the current one.
        _runningQueue.Add(statefulItemId, new ItemFusionQueueItem(statefulItemId, item._Level + 1, now, availableAt));

        if (_OnFusionStarted != null)
        {
            _OnFusionStarted(statefulItemId);
        }

        var identity = IdentityPreferences.GetIdentity("userId", null);
        var upgradeItemRequest = new UpgradeItem(identity, statefulItemId);

        GameFlowManager._NetworkPopupSender.SendWithDiff(upgradeItemRequest, _gameModel, () =>
        {
            DebugLog.Info("Received Server Response for UpgradeItem");
        });
    }

    /// <summary>
    /// Finishes the item's forging now: the backend takes the hard currency for the time left, then the item reaches
    /// its next level.
    /// </summary>
    public void InstantFinishUpgrade(string statefulItemId)
    {
        // The entry is stopped, not removed: OnFusionCompleted still reads its _Level once the
        // backend answers.
        _runningQueue.Stop(statefulItemId);

        var identity = IdentityPreferences.GetIdentity("userId", null);
        var instantFinishRequest = new InstantFinishItemUpgrade(identity, statefulItemId);

        GameFlowManager._NetworkPopupSender.SendWithDiff(instantFinishRequest, _gameModel, () =>
        {
            OnFusionCompleted(statefulItemId);
        });
    }

    /// <summary>
    /// Sells the item: it leaves the inventory; the backend takes it off the item states and pays what destroying it
    /// gives back (CalculateDestroyCraft), answering with the resources.
    /// </summary>
    public void SellItem(string statefulItemId)
    {
        StatefulItem item = _items.GetInventoryItem(statefulItemId);
        // The item leaves the inventory locally before the request is sent.
        _items.DestroyInventoryItem(item, new List<string> { statefulItemId });

        if (_OnItemDisenchanted != null)
        {
            _OnItemDisenchanted(item);
        }

        var identity = IdentityPreferences.GetIdentity("userId", null);
        var sellItemRequest = new SellItem(identity, statefulItemId);

        GameFlowManager._NetworkPopupSender.SendWithDiff(sellItemRequest, _gameModel, () =>
        {
            DebugLog.Info("Received Server Response for SellItem");
        });
    }

    public bool IsAnyItemUpgrading()
    {
        return _runningQueue.HasItems();
    }

    public bool IsItemUpgrading(string statefulItemId)
    {
        return _runningQueue.HasItem(statefulItemId);
    }

    public List<ItemFusionQueueItem> GetItemsCurrentlyFusing()
    {
        return _runningQueue.GetItems();
    }

    public ItemFusionInformation GetFusionInformation(StatefulItem item)
    {
        // Cost and duration for going from the current level to the next.
        return new ItemFusionInformation(_ResourceForUpgrading, GetUpgradeCost(item, item._Level), GetUpgradeDuration(item, item._Level));
    }

    public ItemUpgradeRequirementCheck CanUpgradeItem(StatefulItem item)
    {
        // At maximum when the level has reached the number of stat entries and there is no
        // evolution; five entries at level 5 is the end.
        bool maxLevelReached = item._Level >= item._BaseItem._Stats.Count() && item._Evolution == null;
        int cost = GetUpgradeCost(item, item._Level);
        bool enoughGold = _supplies.CanAfford(_ResourceForUpgrading, cost);
        // Enough gold always counts as enough diamonds too; the currency check applies only when
        // gold falls short.
        bool enoughDiamonds = enoughGold || CalculateHardCurrencyForMissingResources(item) <= _supplies.GetAmountOfHC();
        return new ItemUpgradeRequirementCheck(maxLevelReached, enoughGold, enoughDiamonds);
    }

    public int CalculateHardCurrencyForMissingResources(StatefulItem item)
    {
        // Cost 500 with 320 held leaves 180 missing, which is priced in hard currency; none
        // missing costs 0.
        int missingResources = GetUpgradeCost(item, item._Level) - _supplies.GetAmountOfSupply(_ResourceForUpgrading);
        if (missingResources <= 0)
        {
            return 0;
        }
        return _instantCurrency.CalculateInstaBuyCost(_ResourceForUpgrading, missingResources);
    }

    public int CalculateCostForInstantFinish(StatefulItem item)
    {
        // An item not forging costs nothing to finish.
        ItemFusionQueueItem fusing = _runningQueue.GetItem(item._Id);
        if (fusing == null)
        {
            return 0;
        }

        int remainingTime = fusing._AvailableAt - TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);
        return _instantCurrency.CalculateInstaFinishCost(InstantFinishType.ItemUpgrade, remainingTime);
    }

    public bool CanInstantUpgrade(StatefulItem item)
    {
        return _runningQueue.HasItem(item._Id) && CalculateCostForInstantFinish(item) <= _supplies.GetAmountOfHC();
    }

    /// <summary>
    /// What destroying the item gives back: the crafting factor's share of what forging it to its level cost.
    /// </summary>
    public int CalculateDestroyCraft(StatefulItem item)
    {
        // A negative crafting factor gives nothing back.
        if (_rates.CraftingFactor < 0)
        {
            return 0;
        }

        int invested = 0;
        // The cost at level L is for reaching L+1, so level 4 sums the costs at levels 1, 2 and 3.
        for (int level = 1; level < item._Level; level++)
        {
            invested += GetUpgradeCost(item, level);
        }
        // Rounded down: 1001 invested at a factor of 0.25 gives 250.
        return (int)Math.Floor(invested * _rates.CraftingFactor);
    }

    public void Destroy()
    {
        _runningQueue.Destroy();
        _OnFusionStarted = null;
        _OnFusionCompleted = null;
        _OnItemDisenchanted = null;
        _scalarTables = null;
        _items = null;
        _supplies = null;
        _instantCurrency = null;
        _gameModel = null;
    }

    private int GetUpgradeCost(StatefulItem item, int level)
    {
        // A rarity without conversion rates costs 0 and takes 0 seconds.
        ParsedItemUpgradeValue value = _rates.GetItemValue(item._BaseItem._Rarity);
        return value != null ? ScaleBaseValue(value.costBaseValue, value.costScalar, item, level) : 0;
    }

    private int GetUpgradeDuration(StatefulItem item, int level)
    {
        ParsedItemUpgradeValue value = _rates.GetItemValue(item._BaseItem._Rarity);
        return value != null ? ScaleBaseValue(value.durationBaseValue, value.durationScalar, item, level) : 0;
    }

    private int ScaleBaseValue(Dictionary<string, int> baseValues, string scalarTableId, StatefulItem item, int level)
    {
        int baseValue;
        // An item group without a base value also gives 0.
        if (baseValues == null || !baseValues.TryGetValue(item._BaseItem._ItemGroup, out baseValue))
        {
            return 0;
        }
        // Base 100 with scalar 1.5 gives 150; Math.Round rounds halves to even, so 2.5 becomes 2.
        return (int)Math.Round(baseValue * _scalarTables.GetScalarValue(scalarTableId, level));
    }

    private void OnFusionCompleted(string statefulItemId)
    {
        ItemFusionQueueItem fusing = _runningQueue.GetItem(statefulItemId);
        // The entry is read before removal; its _Level is the level the item reaches.
        _runningQueue.Remove(statefulItemId);

        StatefulItem item = _items.GetStatefulItem(statefulItemId);
        // An item no longer present is only taken off the queue, and listeners are still told.
        if (item != null)
        {
            item.FinishWaiting();
            _items.UpgradeUserItemState(statefulItemId, fusing._Level);
        }

        if (_OnFusionCompleted != null)
        {
            _OnFusionCompleted(statefulItemId);
        }
    }
}
