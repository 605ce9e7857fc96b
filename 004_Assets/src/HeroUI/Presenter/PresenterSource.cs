/*
 * Builds presenter objects for the UI from game controllers, and passes controller events on to
 * the UI observers that registered for them. The constructor subscribes handlers to events of the
 * regiment, item, fusion, province, invasion, feature, shop, popup and upgrade controllers. Each
 * handler calls the observers of its kind, and most handlers iterate a copy of the list so an
 * observer can unregister during its callback. Waiting-time observers share one recurring
 * one-second timer, which starts with the first registration and is unscheduled when the last one
 * leaves. Query methods wrap controller state in new presenters, combine stats for previews, and
 * work out affordability, with hard-currency substitution for missing resources.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Hero.Models;
using Alsanor.Services.InAppPurchase;
using HeroUI.Presenter.Observers;
using Hero.Controllers;
using HeroUI.Download;
using HeroLinq;
using HeroUI.Presenter.Objects;
using Action = System.Action;
using BattleExtension.Configuration;

namespace HeroUI.Presenter
{
    /// <summary>
    /// Holds one reference to each controller it reads and a separate observer collection for each
    /// kind of notification. Most presenters it creates receive this instance, so they can call
    /// back into it for further lookups and registrations.
    /// </summary>
    public class PresenterSource : IFeatureUnlockedPresenter, IPresenterSource
    {
        /// <summary>
        /// Stays null until assigned from outside, because the constructor never sets it.
        /// GetUpgrade and GetUpgradeForRegiment read through it, so it must be set before either is
        /// called.
        /// </summary>
        public IPlayerInventoryPresenter Inventory { get; set; }

        /// <summary>
        /// Name of the single recurring waiting-time timer in the timer controller. RegisterWaiting
        /// schedules it under this name and UnregisterWaiting unschedules it.
        /// </summary>
        const string WAITING_TIMER_ID = "waiting_times";
        /// <summary>
        /// Key in the fusion-start dictionary for observers of every item. It shares that
        /// dictionary with real item ids, so OnFusionStarted looks up both the item's id and this
        /// key.
        /// </summary>
        const string LISTEN_TO_ALL_ITEMS_ID = "listenToAllItems";

        AbilitiesController _abilities;
        ItemsController _items;
        ItemFusionController _fusions;
        RegimentsController _regiments;
        SupplyController _resources;
        ShopController _shop;
        TimerController _timer;
        FeaturesUnlockController _features;
        EventHistoryController _eventLog;
        ProvinceController _provinces;
        WorldMapController _worldMap;
        GameConfig _gameConfig;
        InvasionsController _invasions;
        ResourceDownload _resourceDownload;
        GameModel _gameModel;
        ResourceController _resourceController;
        PopupFactory _popupFactory;
        RegimentUpgradesController _newUpgrades;

        /// <summary>
        /// Presenters waiting on a regiment's recovery, keyed by regiment id. Several presenters of
        /// the same regiment share one list, and a list stays in the dictionary after it empties.
        /// </summary>
        Dictionary<string, List<IRegimentPresenter>> _recoveryObservers = new Dictionary<string, List<IRegimentPresenter>>();
        /// <summary>
        /// Item presenters waiting for a fusion to finish, keyed by item id. Entries are added only
        /// while the item is upgrading (see RegisterFusing).
        /// </summary>
        Dictionary<string, List<IItemPresenter>> _fusingObservers = new Dictionary<string, List<IItemPresenter>>();
        List<IRegimentUpgradeObserver> _upgradingObservers = new List<IRegimentUpgradeObserver>();
        List<IRegimentPromotionObserver> _promotionObservers = new List<IRegimentPromotionObserver>();

        /// <summary>
        /// Last waiting-time presenter registered for each observer. RegisterWaitingTime overwrites
        /// an earlier entry, and UnregisterWaiting removes the entry together with the observer.
        /// </summary>
        Dictionary<IWaitingTimeObserver, IWaitingTimePresenter> _waitingTimePresenters = new Dictionary<IWaitingTimeObserver, IWaitingTimePresenter>();
        /// <summary>
        /// Shop items that each availability observer watches. OnShopItemBought matches purchases
        /// against these lists, and OnTimerUpdate checks their current availability windows.
        /// </summary>
        Dictionary<IAvailabilityChangeObserver, List<ShopItem>> _shopItemObservers = new Dictionary<IAvailabilityChangeObserver, List<ShopItem>>();

        List<IAvailabilityChangeObserver> _availabilityChangeObservers = new List<IAvailabilityChangeObserver>();
        /// <summary>
        /// Observers ticked once per second by OnTimerUpdate. The recurring timer is scheduled only
        /// while this list is non-empty.
        /// </summary>
        List<IWaitingTimeObserver> _waitingTimeObservers = new List<IWaitingTimeObserver>();
        List<IItemEquipObserver> _itemEquipObservers = new List<IItemEquipObserver>();
        List<IItemPurchaseObserver> _itemPurchaseObservers = new List<IItemPurchaseObserver>();
        List<IItemSellObserver> _itemSellObservers = new List<IItemSellObserver>();
        /// <summary>
        /// Fusion-start observers keyed by the item id they listen to, plus the
        /// LISTEN_TO_ALL_ITEMS_ID key for observers of every item.
        /// </summary>
        Dictionary<string, List<IItemStartFusingObserver>> _itemFusionStartObservers = new Dictionary<string, List<IItemStartFusingObserver>>();
        List<IRegimentPurchaseObserver> _regimentPurchaseObservers = new List<IRegimentPurchaseObserver>();
        List<IUpgradePurchaseObserver> _upgradePurchaseObservers = new List<IUpgradePurchaseObserver>();
        List<IUpgradeDestroyObserver> _upgradeDestroyObservers = new List<IUpgradeDestroyObserver>();
        List<IInAppProductsObserver> _inAppPurchaseStatusObservers = new List<IInAppProductsObserver>();
        List<IProvinceUnlockingObserver> _provinceUnlockingObservers = new List<IProvinceUnlockingObserver>();
        List<IProvinceUnlockStartObserver> _provinceUnlockStartObservers = new List<IProvinceUnlockStartObserver>();
        List<IMissionReplacedObserver> _missionReplacedObservers = new List<IMissionReplacedObserver>();
        List<IFeatureUnlockedObserver> _featureUnlockedObservers = new List<IFeatureUnlockedObserver>();
        List<IReloadObserver> _reloadObservers = new List<IReloadObserver>();
        List<IConsumablePopupClosedObserver> _consumablePopupClosedObserver = new List<IConsumablePopupClosedObserver>();
        /// <summary>
        /// Created on the first call to GetForgeStatusObserver and handed to every later caller,
        /// until UnregisterAll resets it to null.
        /// </summary>
        ForgeStatusObserver forgeStatusObserver = null;

        /// <summary>
        /// Stores the controllers and subscribes this instance's handlers to their events. From
        /// then on, each controller event reaches the observer list for its kind.
        /// </summary>
        public PresenterSource(RegimentsController regiments,
                         AbilitiesController abilities,
                         ItemsController items,
                         SupplyController resources,
                         ItemFusionController fusions,
                         EventHistoryController eventLog,
                         ProvinceController provinces,
                         TimerController timer,
                         ShopController shop,
                         FeaturesUnlockController features,
                         WorldMapController worldMap,
                         CostCurvesController costCurves,
                         MetaDataController metadataController,
                         GameConfig gameConfig,
                         InvasionsController invasions,
                         ResourceDownload resourceDownload,
                         GameModel gameModel,
                         ResourceController resourceController,
                         PopupFactory popupFactory,
                         RegimentUpgradesController newUpgrades)
        {
            _resourceController = resourceController;
            this._abilities = abilities;
            this._regiments = regiments;
            this._items = items;
            this._resources = resources;
            this._fusions = fusions;
            this._timer = timer;
            this._shop = shop;
            this._features = features;
            this._eventLog = eventLog;
            this._provinces = provinces;
            this._worldMap = worldMap;
            this._gameConfig = gameConfig;
            this._invasions = invasions;
            this._resourceDownload = resourceDownload;
            this._gameModel = gameModel;
            this._popupFactory = popupFactory;
            this._newUpgrades = newUpgrades;

            // Recovery, fusion, item, purchase, promotion, province, mission, feature and shop
            // events are routed to handlers further down. Each handler passes the event to the
            // observers registered for that kind of event.
            _regiments._OnRegimentPartiallyRecovered += OnRegimentPartiallyRecovered;
            _regiments._OnRegimentFullyRecovered += OnRegimentFullyRecovered;
            _fusions._OnFusionCompleted += OnFusionCompleted;
            _items._OnItemEquip += OnItemEquip;
            // Item disenchanting, raised by the fusion controller, is reported through OnItemSell
            // to the sell observers.
            _fusions._OnItemDisenchanted += OnItemSell;
            _fusions._OnFusionStarted += OnFusionStarted;
            _items._OnPurchasedItem += OnItemPurchase;
            _regiments._OnPurchasedRegiment += OnRegimentPurchase;
            _regiments._OnPromoteRegiment += OnPromoteRegiment;
            _provinces._OnProvinceUnlockFinished += OnProvinceUnlockedFinished;
            _provinces._OnProvinceUnlockStart += OnProvinceUnlockedStart;
            _provinces._OnProvinceDiscovered += OnProvinceDiscovered;
            _invasions._OnTargetChanged += OnMissionReplaced;
            _features.OnFeatureUnlocked += OnFeatureUnlocked;
            _shop._OnShopItemBought += OnShopItemBought;
            _shop._OnInAppPurchaseProductsLoaded += OnInAppPurchaseProductsLoaded;
            // Consumable-popup closing is forwarded with the regiment and the level-up flag to the
            // consumable-popup observers.
            popupFactory.OnConsumablePopupClosed += OnConsumablePopupClosed;

            // An applied upgrade marks its set item finished and notifies the upgrading observers.
            // A claimed set only reports the regiment as upgraded. A destroyed upgrade goes to the
            // destroy observers.
            _newUpgrades.OnUpgradeApplied += HandleOnUpgradeApplied;
            _newUpgrades.OnSetClaimed += HandleOnSetClaimed;
            _newUpgrades.OnUpgradeDestroyed += OnDestroyUpgradeConfirmed;
        }

        /// <summary>
        /// Owned regiments are fetched unsorted because the combined list of owned and locked
        /// regiments is sorted once at the end with RegimentComperator.
        /// </summary>
        public List<IRegimentPresenter> GetAllRegiments()
        {
            List<IRegimentPresenter> allRegiments = new List<IRegimentPresenter>();
            allRegiments.AddRange(GetPlayerOwnedRegiments(false));
            allRegiments.AddRange(GetLockedRegiments());
            allRegiments.Sort(new RegimentComperator());
            return allRegiments;
        }

        public IRegimentCollection GetRegimentCollection()
        {
            return new RegimentCollection(this);
        }

        /// <summary>
        /// Builds a presenter for each entry in the controller's owned-regiment list. An entry
        /// whose template is missing becomes a null element, because GetRegiment(StatefulRegiment)
        /// returns null in that case.
        /// </summary>
        public List<IRegimentPresenter> GetPlayerOwnedRegiments(bool sort = true)
        {
            List<IRegimentPresenter> regiments = new List<IRegimentPresenter>();
            for (int i = 0; i < _regiments.PlayerRegiments.Count; i++)
            {
                regiments.Add(GetRegiment(_regiments.PlayerRegiments[i]));
            }

            if (sort)
            {
                regiments.Sort(new RegimentComperator()); 
            }

            return regiments;
        }

        /// <summary>
        /// Wraps each locked regiment in the decorated locked presenter through GetLockedRegiment,
        /// in the controller's order.
        /// </summary>
        public List<IRegimentPresenter> GetLockedRegiments()
        {
            var lockedRegiments = new List<IRegimentPresenter>();
            for (var i = 0; i < _regiments.LockedRegiments.Count; i++)
            {
                lockedRegiments.Add(GetLockedRegiment(_regiments.LockedRegiments[i]));
            }
            return lockedRegiments;
        }

        public IRegimentPresenter GetRegimentPlaceholder(ParsedRegimentPlaceholder parsedRegiment)
        {
            return new RegimentPlaceholderPresenter(this, parsedRegiment);
        }

        /// <summary>
        /// Checks locked regiments first and owned ones second, so an id present in both lists
        /// resolves to the locked presenter. When neither lookup gives a presenter, a warning is
        /// logged and null is returned.
        /// </summary>
        public IRegimentPresenter GetRegiment(string id)
        {
            IRegimentPresenter presenter = null;
            StatefulRegiment regimentData = _regiments.GetLockedRegiment(id);
            if (regimentData != null)
            {
                presenter = GetLockedRegiment(regimentData);
            }
            else
            {
                presenter = GetRegiment(_regiments.GetPlayersRegiment(id));
            }

            if (presenter == null)
            {
                DebugLog.Warning("No regiment with id '{0}'", id);
            }
            return presenter;
        }

        public bool CanEquipRarity(string rarity, int starLevel)
        {
            return _items.CanEquipRarity(rarity, starLevel);
        }

        public int GetRequiredStarLevelForRarity(string rarity)
        {
            return _items.GetRequiredStarLevelForRarity(rarity);
        }

        /// <summary>
        /// Turns the rarity ids that the item controller allows at the given star level into rarity
        /// presenters, keeping the controller's order.
        /// </summary>
        public List<IRarityPresenter> UsableItemRaritiesForStarLevel(int level)
        {
            var rarities = new List<IRarityPresenter>();

            var raritiesIds = _items.UsableItemRaritiesForStarLevel(level);

            for (int i = 0; i < raritiesIds.Count; i++)
            {
                rarities.Add(GetRarity(raritiesIds[i]));
            }
            return rarities;

        }

        /// <summary>
        /// Returns null when the regiment is null or its template id has no template, instead of
        /// building a presenter with missing data.
        /// </summary>
        public IRegimentPresenter GetRegiment(StatefulRegiment regiment)
        {
            RegimentTemplate template = regiment == null ? null : _regiments.GetRegimentTemplate(regiment.templateId);
            return (template == null || regiment == null? null : new RegimentPresenter(regiment, template, this));
        }

        IRegimentPresenter GetLockedRegiment(StatefulRegiment regiment)
        {
            RegimentTemplate template = _regiments.GetRegimentTemplate(regiment.templateId);
            return new DecoratedLockedRegimentPresenter(regiment, template, this);
        }

        /// <summary>
        /// Only the upgrade id affects the result; the lookup goes through GetUpgrade and the
        /// inventory presenter.
        /// </summary>
        public IUpgradePresenter GetUpgradeForRegiment(string upgradeId, string regimentId)
        {
            return GetUpgrade(upgradeId);
        }

        public IUpgradePresenter GetUpgrade(string id)
        {
            return Inventory.GetUpgrade(id);
        }

        /// <summary>
        /// Builds a new presenter for a reward with the given amount. It uses the game model and
        /// resource controller rather than the player's inventory.
        /// </summary>
        public IUpgradePresenter GetRewardUpgrade(string id, int amount)
        {
            var upgrade = new HeroUI.Rewards.RewardUpgradePresenter(_gameModel, id, _resourceController, amount);
            return upgrade;
        }

        public bool HasUpgradeOfPlayer(string upgradeId)
        {
            return _newUpgrades.HasUpgrade(upgradeId);
        }

        public bool IsFeatureUnlocked(FeatureType feature)
        {
            return _features.IsFeatureUnlocked(feature);
        }

        /// <summary>
        /// The ability counts as unlocked only when the regiment lists the ability id; the regiment
        /// is looked up among owned regiments, then among locked ones. Array.Find returns null when
        /// no string matches, so an unknown regiment or a missing id leaves locked true. Example:
        /// abilities a and b with abilityId b give locked false.
        /// </summary>
        public IAbilityPresenter GetRegimentAbility(string regimentId, string abilityId)
        {
            StatefulRegiment regiment = _regiments.GetPlayersRegiment(regimentId);
            Ability ability = _abilities.GetAbility(abilityId);
            bool locked = true;
            if (regiment == null)
            {
                regiment = _regiments.GetLockedRegiment(regimentId);
            }

            if (regiment != null)
            {
                locked = Array.Find(regiment.abilities, a => a == abilityId) == null;
            }

            return new AbilityPresenter(ability, _gameModel.Config.ConfigFile.battleconfig, locked);
        }

        /// <summary>
        /// Builds the same presenter as GetRegimentAbility, but always unlocked and with no
        /// regiment involved.
        /// </summary>
        public IAbilityPresenter GetAbility(string id)
        {
            return new AbilityPresenter(_abilities.GetAbility(id), _gameModel.Config.ConfigFile.battleconfig, false);
        }

        /// <summary>
        /// Wraps each shop-item/product pair that the shop controller returns for the shop
        /// feature's diamondShop group. An empty dictionary gives an empty list.
        /// </summary>
        public List<IShopItemPresenter> GetInAppPurchases()
        {
            var list = new List<IShopItemPresenter>();

            Dictionary<ShopItem, Product> inAppPurchases = _shop.GetInAppPurchases(FeatureType.Shop, "diamondShop");

            foreach (var purchase in inAppPurchases)
            {
                list.Add(new InAppPurchaseItemPresenter(purchase.Key, purchase.Value, this));
            }

            return list;
        }

        public IRarityPresenter GetRarity(string rarity)
        {
            return new RarityPresenter(rarity, this);
        }

        /// <summary>
        /// Returns null when the world map has no mission for the shire id. OnMissionReplaced
        /// passes that null on to its observers.
        /// </summary>
        public IMissionPresenter GetMission(string shireId)
        {
            APlayableMission mission = _worldMap.GetMission(shireId);
            if (mission != null)
            {
				return new MissionPresenter(this, mission, _gameConfig, this._gameModel.User);
            }

			return null;
		}

        public IAssetBundleDownloadStatusPresenter GetAssetBundleDownloadStatus()
        {
            return new AssetBundleDownloadStatusPresenter(_resourceDownload);
        }

        /// <summary>
        /// Each history entry becomes a log presenter, which is told whether its shire currently
        /// has a mission on the world map.
        /// </summary>
        public List<IBattleLogItemPresenter> GetBattleLogs()
        {
            var list = new List<IBattleLogItemPresenter>();
            EventHistoryController.EventHistoryEntry[] logs = _eventLog.GetHistory();

            for (int i = 0; i < logs.Length; i++)
            {
                list.Add(GetBattleLogItemPresenter(logs[i]));
            }

            return list;
        }

        IBattleLogItemPresenter GetBattleLogItemPresenter(EventHistoryController.EventHistoryEntry log)
        {
            APlayableMission mission = _worldMap.GetMission(log._ShireId);
            return new BattleLogItemPresenter(log, mission != null);
        }

        /// <summary>
        /// Returns null for an id the shop does not know, instead of throwing.
        /// </summary>
        public IShopItemPresenter GetShopItem(string id)
        {
            if (_shop._ShopItems.ContainsKey(id))
            {
                return new ShopItemPresenter(_shop._ShopItems[id], this);
            }

            return null;
        }

        /// <summary>
        /// Keeps shop items whose type matches and which the shop reports as unlocked.
        /// HasUnlockedAnyShopItemOfType applies the same test but stops at the first match.
        /// </summary>
        public List<IShopItemPresenter> GetUnlockedShopItemsOfType(string type)
        {
            var list = new List<IShopItemPresenter>();

            foreach (ShopItem item in _shop._ShopItems.Values)
            {
                if (item._Type == type && _shop.HasUnlockedShopItem(item._Id))
                {
                    list.Add(new ShopItemPresenter(item, this));
                }
            }

            return list;
        }

        public bool HasUnlockedAnyShopItemOfType(string type)
        {
            foreach (ShopItem item in _shop._ShopItems.Values)
            {
                if (item._Type == type && _shop.HasUnlockedShopItem(item._Id))
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasUnlockedShopItem(ShopItemPresenter shopItemPresenter)
        {
            return _shop.HasUnlockedShopItem(shopItemPresenter.Id);
        }

        public bool IsAnyItemUpgrading()
        {
            return _fusions.IsAnyItemUpgrading();
        }

        /// <summary>
        /// Tells whether the resource type can be bought instantly with hard currency.
        /// GetNecessaryAmount uses this to decide whether a shortfall can be covered.
        /// </summary>
        public bool CanSubstituteResource(string type)
        {
            return _resources.CanInstaBuy(type);
        }

        /// <summary>
        /// Gives the hard-currency price for the cost's shortfall, computed from its type and
        /// MissingGold. GetNecessaryAmount sets MissingGold for gold costs before it calls this.
        /// </summary>
        public int GetHCSubstitutionValue(ICostPresenter cost)
        {
            return _resources.CalculateInstaBuyCost(cost.Type, cost.MissingGold);
        }

        public ICostPresenter GetHCNecessaryForSubstitution(ICostPresenter cost)
        {
            return new CostPresenter(_resources.GetHCType(), GetHCSubstitutionValue(cost));
        }

        /// <summary>
        /// Sums the substitution price of every cost into one hard-currency cost. Example: prices
        /// of 5 and 12 give a cost of 17, and an empty sequence gives 0.
        /// </summary>
        public ICostPresenter GetHCNecessaryForSubstitution(IEnumerable<ICostPresenter> costs)
        {
            int hcAmount = 0;
            foreach (ICostPresenter presenter in costs)
            {
                hcAmount += GetHCSubstitutionValue(presenter);
            }
            return new CostPresenter(_resources.GetHCType(), hcAmount);
        }

        public ICostPresenter GetCost(string type, int amount)
        {
            return new CostPresenter(type, amount);
        }

        /// <summary>
        /// A null dictionary gives an empty list. Otherwise there is one presenter per type/amount
        /// pair, in the dictionary's enumeration order.
        /// </summary>
        public List<ICostPresenter> GetCosts(Dictionary<string, int> costs)
        {
            var costPresenters = new List<ICostPresenter>();
            if (costs != null)
            {
                foreach (var cost in costs)
                {
                    costPresenters.Add(new CostPresenter(cost.Key, cost.Value));
                }
            }

            return costPresenters;
        }

        public string GetHCType()
        {
            return _resources.GetHCType();
        }

        public List<IItemPresenter> GetItems()
        {
            return BuildItemList(_items.InventoryItems);
        }

        List<IItemPresenter> GetAllEquippedItems()
        {
            return BuildItemList(_items.EquippedItems);
        }

        /// <summary>
        /// Null or empty lists give an empty result. Each item becomes a presenter through
        /// GetItem(StatefulItem), which also works out its sell amount.
        /// </summary>
        List<IItemPresenter> BuildItemList(List<StatefulItem> list)
        {
            var statefulItemPresenters = new List<IItemPresenter>();
            if (list != null && list.Count > 0)
            {
                for (var i = 0; i < list.Count; i++)
                {
                    statefulItemPresenters.Add(GetItem(list[i]));
                }
            }
            return statefulItemPresenters;
        }

        /// <summary>
        /// An unknown id is logged as a silent error and gives null rather than an exception.
        /// </summary>
        public IItemPresenter GetItem(string id)
        {
            var item = _items.GetStatefulItem(id);
            if (item == null)
            {
                DebugLog.SilentError("Cannot find item with id {0}", id);
            }
            return (item != null ? GetItem(item) : null);
        }

        /// <summary>
        /// The item controller turns the reward id into a stateful item, which is then wrapped like
        /// any inventory item.
        /// </summary>
        public IItemPresenter GetRewardItem(string id)
        {
            return GetItem(_items.GetStatefulItemFromReward(id));
        }

        public int GetRarityIndex(string rarity)
        {
            return _gameConfig._ItemConfig.GetRarityLevel(rarity);
        }

        /// <summary>
        /// Reads only the max-level flag from the fusion controller's full upgrade check.
        /// </summary>
        public bool HasItemReachedMaxLevel(StatefulItem item)
        {
            return _fusions.CanUpgradeItem(item)._MaxLevelReached;
        }

        /// <summary>
        /// If the regiment is not owned, the helper returns an empty list, so the loop never reads
        /// the null regiment's star level. Otherwise an item is kept only when its presenter
        /// accepts the regiment's current star level.
        /// </summary>
        public List<IItemPresenter> GetEquippableItemsForRegimentOnSlot(string regimentId, Slot slot)
        {
            StatefulRegiment regiment = null;
            List<IItemPresenter> equippableItems = new List<IItemPresenter>();

            List<IItemPresenter> itemsForRegimentOnSlot = GetItemsForRegimentOnSlot(regimentId, slot, out regiment);
            for (var i = 0; i < itemsForRegimentOnSlot.Count; i++)
            {
                IItemPresenter statefulItemPresenter = itemsForRegimentOnSlot[i];
                if (statefulItemPresenter.CanBeEquippedByRegimentOfStarLevel(regiment._StarLevel) )
                {
                    equippableItems.Add(statefulItemPresenter);
                }
            }
            return equippableItems;
        }

        /// <summary>
        /// Public form without the out parameter. Both forms resolve only owned regiments.
        /// </summary>
        public List<IItemPresenter> GetItemsForRegimentOnSlot(string regimentId, Slot slot)
        {
            StatefulRegiment regiment = _regiments.GetPlayersRegiment(regimentId);
            return GetItemsForRegimentOnSlot(regiment, slot);
        }

        List<IItemPresenter> GetItemsForRegimentOnSlot(string regimentId, Slot slot, out StatefulRegiment regiment)
        {
            regiment = _regiments.GetPlayersRegiment(regimentId);
            return GetItemsForRegimentOnSlot(regiment, slot);
        }

        /// <summary>
        /// Maps the UI slot values one to one onto item slots. Any other slot value leaves
        /// ItemSlot.None for the controller query. A null regiment gives an empty list.
        /// </summary>
        List<IItemPresenter> GetItemsForRegimentOnSlot(StatefulRegiment regiment, Slot slot)
        {
            if (regiment == null)
            {
                return new List<IItemPresenter>();
            }

            var itemSlot = ItemSlot.None;
            switch (slot)
            {
                case Slot.Weapon:
                    itemSlot = ItemSlot.Weapon;
                    break;
                case Slot.Armor:
                    itemSlot = ItemSlot.Armor;
                    break;
                case Slot.Banner:
                    itemSlot = ItemSlot.Banner;
                    break;
            }

            var equippableItems = _items.EquippableItems(regiment.id, itemSlot);
            var statefulItemPresenters = new List<IItemPresenter>();
            for(var i=0; i<equippableItems.Count; i++)
            {
                statefulItemPresenters.Add(GetItem(equippableItems[i]));
            }

            return statefulItemPresenters;
        }

        /// <summary>
        /// Previews an owned regiment's stats after an upgrade. The upgrade config is applied to a
        /// UnitStats built from the regiment's stats, and a positive stack-size increase is then
        /// added to the full stack size, e.g. 20 plus 5 gives 25. The result is converted, and each
        /// equipped item's stats are folded in. The id must name an owned regiment, because the
        /// lookup result is used directly.
        /// </summary>
        public IStatsPresenter GetStatsForRegimentWithUpgrade(string regimentId, string upgradeId)
        {
			var regiment = _regiments.GetPlayersRegiment(regimentId);

            var upgradeStats = new RegimentUpgradeStats();
            upgradeStats.LoadFromConfig(_gameModel.Config.GetUpgradeConfig(upgradeId));

            var unitStats = new UnitStats(regiment._Stats);
            upgradeStats.Apply(unitStats);
            if(upgradeStats._Details._IncreaseStackSize > 0)
                unitStats._FullStackSize += upgradeStats._Details._IncreaseStackSize;

            IUnitStats newStats = unitStats.ToNewStats();

            var newStatsWithItems = regiment._Items.Values.Aggregate(newStats, (previousStats, item) => 
              item.ApplyItemStats(previousStats)
          );

            return new StatsPresenter(newStatsWithItems, this, regiment);
        }

        /// <summary>
        /// Previews stats while an item is forged. Every equipped item in the forging item's slot
        /// is applied at its level plus one, and the others at their current level. Example:
        /// forging a level-3 weapon applies the equipped weapon at level 4, while armor and banner
        /// keep their levels. The match is by slot, not by id; the forging item is read only for
        /// its slot.
        /// </summary>
        public IStatsPresenter GetStatsForRegimentWithForgingItem(string regimentId, string itemId)
        {
            var regiment = _regiments.GetPlayersRegiment(regimentId);
            var forgingItem = _items.GetStatefulItem(itemId);

            var unitStats = regiment._Stats;

            IUnitStats newStats = unitStats.ToNewStats();

            IUnitStats newStatsWithForging = newStats;

            foreach (var statefulItem in regiment._Items.Values)
            {
                if(forgingItem._Slot == statefulItem._Slot)
                {
                    newStatsWithForging = statefulItem.ApplyItemStats(newStatsWithForging, statefulItem._Level + 1);
                }
                else
                {
                    newStatsWithForging = statefulItem.ApplyItemStats(newStatsWithForging);
                }
            }

            return new StatsPresenter(newStatsWithForging, this, regiment);
        }

        /// <summary>
        /// Previews stats with a new item swapped in. For each ItemSlot value, the new item
        /// replaces whatever the regiment has in that slot, other slots keep their item, and empty
        /// slots are skipped. Example: a new armor is applied with the equipped weapon and banner,
        /// and the old armor is left out.
        /// </summary>
        public IStatsPresenter GetStatsForRegimentWithItem(string regimentId, string itemId)
        {
            var regiment = _regiments.GetPlayersRegiment(regimentId);
            var newItem = _items.GetStatefulItem(itemId);

            var unitStats = regiment._Stats;

            IUnitStats newStats = unitStats.ToNewStats();

            IUnitStats newStatsWithItem = newStats;

            foreach (var slot in (ItemSlot[]) Enum.GetValues(typeof(ItemSlot)))
            {
                var oldItem = regiment.GetItemInSlot(slot);

                var item = (newItem._Slot == slot ? newItem : oldItem);

                if (item != null)
                {
                    newStatsWithItem = item.ApplyItemStats(newStatsWithItem);
                }
            }

            return new StatsPresenter(newStatsWithItem, this, regiment);
        }

        public IStatsPresenter GetComparedStats(IStatsPresenter original, IStatsPresenter compare)
        {
            IStatsPresenter comparedStats = new ComparedStatsPresenter(original, compare);
            return comparedStats;
        }

        /// <summary>
        /// Falls back to locked regiments, so stats can be shown for regiments not yet owned. The
        /// id must be in one of the two lists, since the regiment is then used without a further
        /// check.
        /// </summary>
        public IStatsPresenter GetRegimentStats(string regimentId)
        {
            StatefulRegiment regiment = _regiments.GetPlayersRegiment(regimentId);

            if(regiment == null)
            {
                regiment = _regiments.GetLockedRegiment(regimentId);
            }

            var unitStats = regiment._Stats;

            IUnitStats newStats = unitStats.ToNewStats();

            var newStatsWithItem = regiment._Items.Values.Aggregate(newStats, (previousStats, item) =>
               item.ApplyItemStats(previousStats)
           );

            return new StatsPresenter(newStatsWithItem, this, regiment);
        }

        /// <summary>
        /// Returns one more than the index of the first limit the ratio is below, or the number of
        /// limits plus one when the ratio is below none. Example: limits 0.5, 1.0 and 2.0 give 2
        /// for a ratio of 0.8, 1 for 0.3 and 4 for 3.0. An empty limit array gives 1 for every
        /// ratio.
        /// </summary>
        public int CalculateSkullRating(double enemyArmyScoreDevidedByOwnArmyScore)
        {
            var l = _gameConfig._ChallengeDifficultyLimits;
            var i = 0;
            for (; i < l.Length; i++)
            {
                if (enemyArmyScoreDevidedByOwnArmyScore < l[i])
                {
                    return i + 1;
                }
            }
            return i + 1;
        }

        public ItemFusionInformation GetFusionInformationForItem(StatefulItem item)
        {
            return _fusions.GetFusionInformation(item);
        }

        /// <summary>
        /// Each item presenter gets the resource used for upgrading and the amount that selling the
        /// item would give, both from the fusion controller.
        /// </summary>
        public IItemPresenter GetItem(StatefulItem item)
        {
            int destroyCraft = GetItemSellAmount(item);
            return new ItemPresenter(item, _fusions._ResourceForUpgrading, destroyCraft, this);
        }

        public int GetItemSellAmount(StatefulItem item)
        {
            return _fusions.CalculateDestroyCraft(item);
        }

        /// <summary>
        /// Builds one presenter per entry in the supply dictionary, with each amount as the
        /// dictionary holds it.
        /// </summary>
        public List<IUserResourcePresenter> GetPlayerResources()
        {
            List<IUserResourcePresenter> resources = new List<IUserResourcePresenter>();
            foreach (var supply in _resources._Supplies)
            {
                resources.Add(new UserResourcePresenter(supply.Key, supply.Value, this));
            }
            return resources;
        }

        /// <summary>
        /// Returns a new presenter on every call, even for a type with no supply entry. The amount
        /// comes from the supply controller.
        /// </summary>
        public IUserResourcePresenter GetPlayerResource(string resourceType)
        {
            return new UserResourcePresenter(resourceType, _resources.GetAmountOfSupply(resourceType), this);
        }

        public IStatPresenter GetStat(StatType type, float value, bool isPercentage)
        {
            return new StatPresenter(type, value, isPercentage);
        }

        /// <summary>
        /// Maps an affected-stat value onto a display stat type. The type starts as Resistance, so
        /// Movement, Damage, None, StackSize, MaxStackSize and any value without a case all come
        /// out as Resistance. Only the critical multiplier, critical chance, decimate and
        /// lightning-jump chance are marked as percentages.
        /// </summary>
        public IStatPresenter GetStat(NewAffectedStats affectedStats, float value)
        {
            var type = StatType.Resistance;
            bool isPercentage = false;
			switch (affectedStats)
			{
				case NewAffectedStats.HP:
					type = StatType.Hitpoints;
					break;
				case NewAffectedStats.Movement:
					break;
				case NewAffectedStats.Defense:
					type = StatType.Armor;
					break;
				case NewAffectedStats.Damage:
					break;
				case NewAffectedStats.DamageMin:
					type = StatType.MinAttackPower;
					break;
				case NewAffectedStats.DamageMax:
					type = StatType.MaxAttackPower;
					break;
				case NewAffectedStats.Range:
					type = StatType.MovementRange;
					break;
				case NewAffectedStats.DeprecatedCriticalMultiplier:
					type = StatType.CriticalMultiplier;
					isPercentage = true;
					break;
				case NewAffectedStats.Resist:
					type = StatType.Resistance;
					break;
				case NewAffectedStats.Attack:
					type = StatType.AttackRating;
					break;
				case NewAffectedStats.None:
					break;
				case NewAffectedStats.StackSize:
					break;
				case NewAffectedStats.MaxStackSize:
					break;
				case NewAffectedStats.CriticalHitBonusDamage:
					type = StatType.CriticalBonus;
					break;
				case NewAffectedStats.CriticalHitChance:
					type = StatType.CriticalChance;  
					isPercentage = true;
					break;
				case NewAffectedStats.DecimateBonus:
					type = StatType.Decimate;
					isPercentage = true;
					break;
				case NewAffectedStats.LightningJumpChance:
					type = StatType.LightningJumpChance;
					isPercentage = true;
					break;
			}

			return GetStat(type, value, isPercentage);
        }

        /// <summary>
        /// Notifies an observer when any shop item it watches has the bought item's id. The key
        /// list is copied first so an observer may unregister during its callback. Each observer is
        /// told at most once per purchase, even if several watched entries share the id.
        /// </summary>
        void OnShopItemBought(ShopItem item, RewardToken rewards)
        {
            foreach (var observer in new List<IAvailabilityChangeObserver>(_shopItemObservers.Keys))
            {
                List<ShopItem> list = _shopItemObservers[observer];
                bool notify = false;
                foreach (ShopItem shopItem in list)
                {
                    if (shopItem._Id.Equals(item._Id))
                    {
                        notify = true;
                    }
                }
                if (notify)
                {
                    observer.AvailabilityChanged();
                }
            }
        }

        /// <summary>
        /// All product observers receive the same newly built list. Afterwards the tutorial
        /// controller may start a tutorial tied to products being loaded, in the world-map state.
        /// </summary>
        void OnInAppPurchaseProductsLoaded()
        {
            var list = GetInAppPurchases();
            foreach (IInAppProductsObserver observer in new List<IInAppProductsObserver>(_inAppPurchaseStatusObservers))
            {
                observer.HandleOnProductsReloaded(list);
            }

            GameFlowManager._TutorialController.TryStartingTutorial(Tutorial.TutorialEntryPoint.InAppProductsLoaded, State.WorldMap.ToString(), null);
        }

        /// <summary>
        /// This and the similar Register/Unregister pairs below check membership first. A second
        /// registration is ignored, and removing an absent observer does nothing.
        /// </summary>
        public void RegisterUpgrading(IRegimentUpgradeObserver observer)
        {
            if (!_upgradingObservers.Contains(observer))
            {
                _upgradingObservers.Add(observer);
            }
        }

        public void UnregisterUpgrading(IRegimentUpgradeObserver observer)
        {
            if (_upgradingObservers.Contains(observer))
            {
                _upgradingObservers.Remove(observer);
            }
        }

        public void RegisterPromotion(IRegimentPromotionObserver observer)
        {
            if (!_promotionObservers.Contains(observer))
            {
                _promotionObservers.Add(observer);
            }
        }

        public void UnregisterPromotion(IRegimentPromotionObserver observer)
        {
            if (_promotionObservers.Contains(observer))
            {
                _promotionObservers.Remove(observer);
            }
        }

        /// <summary>
        /// Registers the presenter only if the fusion controller reports the item as upgrading; the
        /// presenter then also joins the once-per-second waiting ticks. Several presenters of one
        /// item share the id's list, and the same presenter registered twice appears there twice.
        /// </summary>
        public void RegisterFusing(IItemPresenter item)
        {
            if (_fusions.IsItemUpgrading(item.Id))
            {
                if (!_fusingObservers.ContainsKey(item.Id))
                {
                    _fusingObservers.Add(item.Id, new List<IItemPresenter>());
                }

                _fusingObservers[item.Id].Add(item);
                RegisterWaiting(item);
            }
        }

        /// <summary>
        /// The item's list stays in the dictionary even when it becomes empty. The presenter also
        /// leaves the waiting-time ticks.
        /// </summary>
        public void UnregisterFusing(IItemPresenter item)
        {
            if (_fusingObservers.ContainsKey(item.Id))
            {
                _fusingObservers[item.Id].Remove(item);
                UnregisterWaiting(item);
            }
        }

        /// <summary>
        /// The observer joins the waiting-time ticks on every call; RegisterWaiting ignores
        /// repeats.
        /// </summary>
        public void RegisterProvinceUnlocking(IProvinceUnlockingObserver observer)
        {
            if (!_provinceUnlockingObservers.Contains(observer))
            {
                _provinceUnlockingObservers.Add(observer);
            }
            RegisterWaiting(observer);
        }

        /// <summary>
        /// The observer leaves the waiting ticks only when it was in the unlocking list.
        /// </summary>
        public void UnregisterProvinceUnlocking(IProvinceUnlockingObserver observer)
        {
            if (_provinceUnlockingObservers.Contains(observer))
            {
                _provinceUnlockingObservers.Remove(observer);
                UnregisterWaiting(observer);
            }
        }

        /// <summary>
        /// Like RegisterFusing, this does nothing unless the regiment controller reports the
        /// regiment as recovering.
        /// </summary>
        public void RegisterRecovering(IRegimentPresenter regiment)
        {
            if (_regiments.IsRegimentRecovering(regiment.Id))
            {
                if (!_recoveryObservers.ContainsKey(regiment.Id))
                {
                    _recoveryObservers.Add(regiment.Id, new List<IRegimentPresenter>());
                }

                _recoveryObservers[regiment.Id].Add(regiment);
                RegisterWaiting(regiment);
            }
        }

        public void UnregisterRecovering(IRegimentPresenter regiment)
        {
            if (_recoveryObservers.ContainsKey(regiment.Id))
            {
                _recoveryObservers[regiment.Id].Remove(regiment);
                UnregisterWaiting(regiment);
            }
        }

        /// <summary>
        /// The first observer schedules a recurring one-second timer that calls OnTimerUpdate.
        /// Later observers only join the list, and repeats are ignored.
        /// </summary>
        void RegisterWaiting(IWaitingTimeObserver observer)
        {
            if (!_waitingTimeObservers.Contains(observer))
            {
                if (_waitingTimeObservers.Count == 0)
                {
                    _timer.ScheduleRecurringEvent(1.0f, OnTimerUpdate, WAITING_TIMER_ID);
                }
                _waitingTimeObservers.Add(observer);
            }
        }

        /// <summary>
        /// Stores the presenter for this observer, replacing any earlier one, and then adds the
        /// observer to the waiting ticks.
        /// </summary>
        public void RegisterWaitingTime(IWaitingTimePresenter waitingPresenter, IWaitingTimeObserver waitingObserver)
        {
            _waitingTimePresenters[waitingObserver] = waitingPresenter;
            RegisterWaiting(waitingObserver);
        }

        /// <summary>
        /// Removing the last waiting observer unschedules the shared timer, so the timer runs only
        /// while someone listens. The observer's stored waiting-time presenter is removed with it.
        /// </summary>
        public void UnregisterWaiting(IWaitingTimeObserver observer)
        {
            if (_waitingTimeObservers.Contains(observer))
            {
                _waitingTimeObservers.Remove(observer);
                if (_waitingTimePresenters.ContainsKey(observer))
                { 
                    _waitingTimePresenters.Remove(observer);
                }

                if (_waitingTimeObservers.Count == 0)
                {
                    _timer.UnScheduleEvent(WAITING_TIMER_ID);
                }
            }
        }

        /// <summary>
        /// Resource and supply change registrations go to the resource controller and do not touch
        /// this class's lists.
        /// </summary>
        public void RegisterResourceChange(IUserResourcePresenter userResource)
        {
            _resourceController.RegisterResourceChange(userResource);
        }

        public void UnregisterResourceChange(IUserResourcePresenter userResource)
        {
            _resourceController.UnregisterResourceChange(userResource);
        }

        public void RegisterItemEquip(IItemEquipObserver observer)
        {
            if (!_itemEquipObservers.Contains(observer))
            {
                _itemEquipObservers.Add(observer);
            }
        }

        public void UnregisterItemEquip(IItemEquipObserver observer)
        {
            if (_itemEquipObservers.Contains(observer))
            {
                _itemEquipObservers.Remove(observer);
            }
        }

        public void RegisterItemPurchase(IItemPurchaseObserver observer)
        {
            if (!_itemPurchaseObservers.Contains(observer))
            {
                _itemPurchaseObservers.Add(observer);
            }
        }

        public void UnregisterItemPurchase(IItemPurchaseObserver observer)
        {
            if (_itemPurchaseObservers.Contains(observer))
            {
                _itemPurchaseObservers.Remove(observer);
            }
        }

        public void RegisterItemSell(IItemSellObserver observer)
        {
            if (!_itemSellObservers.Contains(observer))
            {
                _itemSellObservers.Add(observer);
            }
        }

        public void UnregisterItemSell(IItemSellObserver observer)
        {
            if (_itemSellObservers.Contains(observer))
            {
                _itemSellObservers.Remove(observer);
            }
        }

        /// <summary>
        /// Listens for the fusion start of one item id. The id's list is created on first use, and
        /// an observer is added at most once per id.
        /// </summary>
        public void RegisterFusionStartOfItem(IItemStartFusingObserver observer, string idToListenTo)
        {
            if (!_itemFusionStartObservers.ContainsKey(idToListenTo))
            {
                _itemFusionStartObservers.Add(idToListenTo, new List<IItemStartFusingObserver>());
            }

            if (!_itemFusionStartObservers[idToListenTo].Contains(observer))
            {
                _itemFusionStartObservers[idToListenTo].Add(observer);
            }
        }

        /// <summary>
        /// An observer registered here and also for a specific item id gets two calls when that
        /// item starts fusing, one from each list in OnFusionStarted.
        /// </summary>
        public void RegisterFusionStartOfAllItems(IItemStartFusingObserver observer)
        {
            if (!_itemFusionStartObservers.ContainsKey(LISTEN_TO_ALL_ITEMS_ID))
            {
                _itemFusionStartObservers.Add(LISTEN_TO_ALL_ITEMS_ID, new List<IItemStartFusingObserver>());
            }

            if (!_itemFusionStartObservers[LISTEN_TO_ALL_ITEMS_ID].Contains(observer))
            {
                _itemFusionStartObservers[LISTEN_TO_ALL_ITEMS_ID].Add(observer);
            }
        }

        /// <summary>
        /// Removes the observer from every id's list, including the all-items list. Empty lists
        /// remain as dictionary entries.
        /// </summary>
        public void UnRegisterFusionStart(IItemStartFusingObserver observer)
        {
            foreach (var kvp in _itemFusionStartObservers)
            {
                if (kvp.Value.Contains(observer))
                {
                    kvp.Value.Remove(observer);
                }
            }
        }

        public void RegisterRegimentPurchase(IRegimentPurchaseObserver observer)
        {
            if (!_regimentPurchaseObservers.Contains(observer))
            {
                _regimentPurchaseObservers.Add(observer);
            }
        }

        public void UnregisterRegimentPurchase(IRegimentPurchaseObserver observer)
        {
            if (_regimentPurchaseObservers.Contains(observer))
            {
                _regimentPurchaseObservers.Remove(observer);
            }
        }

        public void RegisterSupplyChange(ISupplyChangeObserver observer)
        {
             _resourceController.RegisterSupplyChange(observer);
        }

        public void UnregisterSupplyChange(ISupplyChangeObserver observer)
        {
             _resourceController.UnregisterSupplyChange(observer);
        }

        public void RegisterUpgradePurchase(IUpgradePurchaseObserver observer)
        {
            if (!_upgradePurchaseObservers.Contains(observer))
            {
                _upgradePurchaseObservers.Add(observer);
            }
        }

        public void UnregisterUpgradePurchase(IUpgradePurchaseObserver observer)
        {
            if (_upgradePurchaseObservers.Contains(observer))
            {
                _upgradePurchaseObservers.Remove(observer);
            }
        }

        public void RegisterProvinceUnlockingStart(IProvinceUnlockStartObserver observer)
        {
            if (!_provinceUnlockStartObservers.Contains(observer))
            {
                _provinceUnlockStartObservers.Add(observer);
            }
        }

        public void UnregisterProvinceUnlockingStart(IProvinceUnlockStartObserver observer)
        {
            if (_provinceUnlockStartObservers.Contains(observer))
            {
                _provinceUnlockStartObservers.Remove(observer);
            }
        }

        public void RegisterUpgradeDestroy(IUpgradeDestroyObserver observer)
        {
            if (!_upgradeDestroyObservers.Contains(observer))
            {
                _upgradeDestroyObservers.Add(observer);
            }
        }

        public void UnregisterUpgradeDestroy(IUpgradeDestroyObserver observer)
        {
            if (_upgradeDestroyObservers.Contains(observer))
            {
                _upgradeDestroyObservers.Remove(observer);
            }
        }

        public void RegisterInAppProductObserver(IInAppProductsObserver observer)
        {
            if (!_inAppPurchaseStatusObservers.Contains(observer))
            {
                _inAppPurchaseStatusObservers.Add(observer);
            }
        }

        public void UnregisterInAppProductObserver(IInAppProductsObserver observer)
        {
            if (_inAppPurchaseStatusObservers.Contains(observer))
            {
                _inAppPurchaseStatusObservers.Remove(observer);
            }
        }

        public void RegisterReplacedMissionObserver(IMissionReplacedObserver observer)
        {
            if (!_missionReplacedObservers.Contains(observer))
            {
                _missionReplacedObservers.Add(observer);
            }
        }

        public void UnregisterReplacedMissionObserver(IMissionReplacedObserver observer)
        {
            if (_missionReplacedObservers.Contains(observer))
            {
                _missionReplacedObservers.Remove(observer);
            }
        }

        /// <summary>
        /// Empties every observer list and the resource controller's registrations, and drops the
        /// cached forge status observer. The controller event subscriptions from the constructor
        /// are untouched, so the handlers still run afterwards but find no observers.
        /// </summary>
        public void UnregisterAll()
        {
            _resourceController.UnregisterAll();

            _itemEquipObservers.Clear();
            _itemPurchaseObservers.Clear();
            _itemSellObservers.Clear();
            _regimentPurchaseObservers.Clear();
            _recoveryObservers.Clear();
            _upgradingObservers.Clear();
            _upgradePurchaseObservers.Clear();
            _inAppPurchaseStatusObservers.Clear();
            _upgradeDestroyObservers.Clear();
            _itemFusionStartObservers.Clear();
            _fusingObservers.Clear();
            _provinceUnlockingObservers.Clear();
            _provinceUnlockStartObservers.Clear();
            _missionReplacedObservers.Clear();
            _featureUnlockedObservers.Clear();
            _waitingTimeObservers.Clear();
            _waitingTimePresenters.Clear();
            _shopItemObservers.Clear();
            _availabilityChangeObservers.Clear();
            _promotionObservers.Clear();
            _consumablePopupClosedObserver.Clear();
            _reloadObservers.Clear();
            forgeStatusObserver = null;
        }

        /// <summary>
        /// The cost and the instant-finish flag come from the given province, while the end time
        /// comes from the first entry of the unlocking queue. The start time is fixed at 0. An
        /// empty queue gives null.
        /// </summary>
        public IWaitingTimePresenter GetUnlockingTimeForProvince(IProvincePresenter province)
        {
            var cost = _provinces.CalculateCostForInstantFinish(province.Id);
            var canInstantFinish = _provinces.CanInstantFinish(province.Id);
            var provincesQ = _provinces.GetUnlockingProvinces();
            var hcCost = new CostPresenter(GetHCType(), cost);
            if(provincesQ.Count >0)
            {
                var availableAt = provincesQ[0]._AvailableAt;
                var createdAt = 0;
                return new WaitingTimePresenter(createdAt, availableAt, hcCost, canInstantFinish);
            }
            return null;
        }

        /// <summary>
        /// Needs an owned regiment. The start and end times come from its recovery state; the
        /// hard-currency cost and affordability come from the regiment controller.
        /// </summary>
        public IRecoveringWaitingTimePresenter GetRecoveryTimeForRegiment(IRegimentPresenter regiment)
        {
            StatefulRegiment playersRegiment = _regiments.GetPlayersRegiment(regiment.Id);
            var cost = _regiments.GetRegimentRecoveryCost(playersRegiment);
            var canInstantRecover = _regiments.CanAffordRegimentRecovery(playersRegiment);

            var regimentRecoveryWaiting = playersRegiment._Recovering;
            var createdAt = playersRegiment._RecoveryStartedAt;
            var availableAt = regimentRecoveryWaiting._AvailableAt;

            var hcCost = new CostPresenter(GetHCType(), cost);
            return new RecoveringWaitingTimePresenter(createdAt, availableAt, hcCost, canInstantRecover);
        }

        /// <summary>
        /// Builds a recover-all presenter with its times fixed at 0 and 1 instead of real
        /// timestamps. Only the cost and affordability come from the controller.
        /// </summary>
        public IRecoveringWaitingTimePresenter GetRecoveryAll()
        {
            var cost = _regiments.GetAllRegimentsRecoveryCost();
            var canAfford = _regiments.CanAffordRecoveryOfAllRegiments();
            var hcCost = new CostPresenter(GetHCType(), cost);
            var createdAt = 0;
            var availableAt = 1;
            return new RecoveringWaitingTimePresenter(createdAt, availableAt, hcCost, canAfford);
        }

        /// <summary>
        /// Returns null when no fusing entry has the item's id. Otherwise the times come from that
        /// entry, and the cost and instant-finish flag from the fusion controller.
        /// </summary>
        public IWaitingTimePresenter GetFusingTimeForItem(IItemPresenter item)
        {
            StatefulItem fusingItem = _items.GetStatefulItem(item.Id);
            var itemState = _fusions.GetItemsCurrentlyFusing().Find(s => s._StatefulItemID == item.Id);

            if (itemState == null)
            {
                return null;
            }

            var cost = _fusions.CalculateCostForInstantFinish(fusingItem);
            var canInstantFinish = _fusions.CanInstantUpgrade(fusingItem);

            var availableAt = itemState._AvailableAt;
            var createdAt = itemState._CreatedAt;

            var hcCost = new CostPresenter(GetHCType(), cost);
            return new WaitingTimePresenter(createdAt, availableAt, hcCost, canInstantFinish);
        }

        /// <summary>
        /// Wraps only the first entry of the fusing list. An empty list gives null.
        /// </summary>
        public IItemPresenter GetFusingItem()
        {
            IItemPresenter item = null;
            var queued = _fusions.GetItemsCurrentlyFusing();
            if (queued.Count > 0)
            {
                item = GetItem(queued[0]._StatefulItemID);
            }
            return item;
        }

        /// <summary>
        /// An empty id from the province controller means no province is unlocking and gives null.
        /// Otherwise the province is shown as exploring.
        /// </summary>
        public IProvincePresenter GetProvinceUnlocking()
        {
            string provinceId = _provinces.GetProvinceUnlocking();
            if (provinceId != string.Empty)
            {
                ProvinceController.Province province = _provinces.GetProvince(provinceId);
                return new ProvincePresenter(province, ProvinceState.Exploring, this);
            }
            return null;
        }

        /// <summary>
        /// Next provinces appear as locked. Each queued province is exploring while time remains
        /// and discoverable once none is left. Example: a queued province with 0 seconds remaining
        /// appears as discoverable.
        /// </summary>
        public List<IProvincePresenter> GetExplorableProvinces()
        {
            var list = new List<IProvincePresenter>();
            for (int i = 0; i < _provinces._NextProvinces.Count; i++)
            {
                list.Add(new ProvincePresenter(_provinces.GetProvince(_provinces._NextProvinces[i]), ProvinceState.Locked, this));
            }

            var queue = _provinces.GetUnlockingProvinces();
            for (int i = 0; i < queue.Count; i++)
            {
                ProvinceQueue q = queue[i];
                if (_provinces.GetRemainingUnlockingTime(q._Id) > 0)
                {
                    list.Add(new ProvincePresenter(_provinces.GetProvince(q._Id), ProvinceState.Exploring, this));
                }
                else
                {
                    list.Add(new ProvincePresenter(_provinces.GetProvince(q._Id), ProvinceState.Discoverable, this));
                }
            }
            return list;
        }

        public ItemUpgradeRequirementCheck GetForgeValidity(StatefulItem item)
        {
            return _fusions.CanUpgradeItem(item);
        }

        public int GetHardCurrencyForMissingResources(StatefulItem item)
        {
            return _fusions.CalculateHardCurrencyForMissingResources(item);
        }

        /// <summary>
        /// An item the controller knows but that is missing from the inventory list is equipped, so
        /// it counts as no improvement. An item unknown to the controller, such as one previewed
        /// from a reward, is built from its base item at level 1 before the regiment comparison.
        /// </summary>
        public bool IsItemAnImprovement(IItemPresenter item)
        {
            StatefulItem itemToLookAt = null;

            itemToLookAt = _items.GetStatefulItem(item.Id);

            if (itemToLookAt != null)
            {
                if (!_items.InventoryItems.Contains(itemToLookAt))
                {
                    return false; //item is already equipped
                }
            }
            else
            {
                Item i = _items.GetItem(item.BaseId);
                itemToLookAt = new StatefulItem(item.Id, i);
                itemToLookAt._Level = 1;
            }

            return _items.ItemIsBetterInSomeRegiment(itemToLookAt, null);
        }

        /// <summary>
        /// If the previewed id is unknown, the lookup gives null, which is not in the inventory, so
        /// the result is false, as for an equipped item.
        /// </summary>
        public bool IsItemAnImprovementComparedTo(IItemPresenter item, IItemPresenter comparedItem)
        {
            StatefulItem previewedItem = _items.GetStatefulItem(item.Id);
            if(!_items.InventoryItems.Contains(previewedItem))
            {
                return false; //item is already equipped
            }
            return _items.IsItemBetterThanItem(item.Id, comparedItem.Id);
        }

        public List<IRegimentPresenter> GetRegimentsAbleToEquip(StatefulItem item)
        {
            List<StatefulRegiment> regiments = _items.GetRegimentsAbleToEquip(item);

            List<IRegimentPresenter> presenters = new List<IRegimentPresenter>();
            for( var i=0; i< regiments.Count; i++)
            {
                presenters.Add(GetRegiment(regiments[i]));
            }
            return presenters;

        }

        /// <summary>
        /// The foreach casts each stored presenter to the recovering-observer interface and throws
        /// InvalidCastException for a presenter that does not implement it. The list copy lets
        /// observers unregister during the callback.
        /// </summary>
        void OnRegimentPartiallyRecovered(string regimentId)
        {
            if (_recoveryObservers.ContainsKey(regimentId))
            {
                foreach (IRegimentRecoveringObserver observer in new List<IRegimentPresenter>(_recoveryObservers[regimentId]))
                {
                    observer.PartialRecovery();
                }
            }
        }

        void OnRegimentFullyRecovered(string regimentId)
        {
            if (_recoveryObservers.ContainsKey(regimentId))
            {
                foreach (IRegimentRecoveringObserver observer in new List<IRegimentPresenter>(_recoveryObservers[regimentId]))
                {
                    observer.FullRecovery();
                }
            }
        }

        /// <summary>
        /// Marks as finished the upgrade whose Id equals setIndex as text (index 2 matches Id "2")
        /// in the owned regiment's set state. The regiment must be owned and the set id present, or
        /// the lookups throw. Each upgrading observer then gets UpgradeFinished, then
        /// UpgradeApplied, through an index loop over the live list.
        /// </summary>
        void HandleOnUpgradeApplied(string regimentId, string upgradeId, string setId, int setIndex)
        {
            StatefulRegiment playersRegiment = _regiments.GetPlayersRegiment(regimentId);

            StatefulRegimentUpgradeSetItem upgrade = playersRegiment._UpgradeSetStates[setId].Upgrades.FirstOrDefault((u) => u.Id == setIndex.ToString());

            if (upgrade != null)
            {
                upgrade.State = UpgradeSetItemState.Finished;
            }

            IRegimentPresenter regiment = GetRegiment(regimentId);
            IRegimentUpgradeSetItemPresenter presenter = new RegimentUpgradeSetItemPresenter(upgrade, this);

            for (var i = 0; i < _upgradingObservers.Count; i++)
            {
                IRegimentUpgradeObserver observer = _upgradingObservers[i];
                observer.UpgradeFinished(regiment, presenter);
                observer.UpgradeApplied(regiment);
            }
        }

        /// <summary>
        /// A claimed set sends only UpgradeApplied, with no set-item presenter.
        /// </summary>
        void HandleOnSetClaimed(string regimentId, string setId)
        {
            IRegimentPresenter regiment = GetRegiment(regimentId);

            for (var i = 0; i < _upgradingObservers.Count; i++)
            {
                IRegimentUpgradeObserver observer = _upgradingObservers[i];
                observer.UpgradeApplied(regiment);
            }
        }

        /// <summary>
        /// Sends UpgradeFinished alone, with a presenter for the given set item.
        /// </summary>
        void OnUpgradeFinished(string regimentId, StatefulRegimentUpgradeSetItem upgrade)
        {
            IRegimentPresenter regiment = GetRegiment(regimentId);
            IRegimentUpgradeSetItemPresenter presenter = new RegimentUpgradeSetItemPresenter(upgrade, this);
            for (var i = 0; i < _upgradingObservers.Count; i++)
            {
                IRegimentUpgradeObserver observer = _upgradingObservers[i];
                observer.UpgradeFinished(regiment, presenter);
            }
        }

        /// <summary>
        /// Sends UpgradeApplied alone for the regiment.
        /// </summary>
        void OnUpgradeApplied(string regimentId)
        {
            IRegimentPresenter regiment = GetRegiment(regimentId);
            for (var i = 0; i < _upgradingObservers.Count; i++)
            {
                IRegimentUpgradeObserver observer = _upgradingObservers[i];
                observer.UpgradeApplied(regiment);
            }
        }

        /// <summary>
        /// Sends UpgradeStarted with a presenter for the given set item.
        /// </summary>
        void OnUpgradeStart(string regimentId, StatefulRegimentUpgradeSetItem upgrade)
        {
            IRegimentPresenter regiment = GetRegiment(regimentId);
            IRegimentUpgradeSetItemPresenter presenter = new RegimentUpgradeSetItemPresenter(upgrade, this);
            for (var i = 0; i < _upgradingObservers.Count; i++)
            {
                IRegimentUpgradeObserver observer = _upgradingObservers[i];
                observer.UpgradeStarted(regiment, presenter);
            }
        }

        /// <summary>
        /// Promotion observers receive the regiment presenter, which is null when the id resolves
        /// to no regiment.
        /// </summary>
        void OnPromoteRegiment(string regimentId)
        {
            IRegimentPresenter regiment = GetRegiment(regimentId);
            foreach (IRegimentPromotionObserver regimentPromotionObserver in new List<IRegimentPromotionObserver>(_promotionObservers))
            {
                regimentPromotionObserver.PromotionFinished(regiment);
            }
        }

        /// <summary>
        /// The foreach casts each registered item presenter to the fusing-observer interface, so
        /// every presenter in the list must implement it.
        /// </summary>
        void OnFusionCompleted(string itemId)
        {
            if (_fusingObservers.ContainsKey(itemId))
            {
                foreach (IItemFusingObserver observer in new List<IItemPresenter>(_fusingObservers[itemId]))
                {
                    observer.FusingFinished();
                }
            }
        }

        /// <summary>
        /// Runs every second on the recurring timer. Each waiting observer is told the time
        /// changed. An observer that also watches shop items is told availability changed when a
        /// watched item's current availability starts no more than 1.1 seconds before now, or
        /// later. Example: with now at 1000, a start of 999.5 notifies and 998 does not.
        /// </summary>
        void OnTimerUpdate()
        {
            foreach (IWaitingTimeObserver observer in new List<IWaitingTimeObserver>(_waitingTimeObservers))
            {
                observer.RemainingTimeChanged();
                var availabilityObserver = observer as IAvailabilityChangeObserver;
                if (availabilityObserver != null && _shopItemObservers.ContainsKey(availabilityObserver))
                {
                    List<ShopItem> shopItems = _shopItemObservers[availabilityObserver];
                    double now = TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);
                    bool notify = false;
                    foreach (ShopItem shopItem in shopItems)
                    {
                        ShopItemAvailability availability = shopItem.GetCurrentAvailability();
                        if (availability != null && availability._ValidFrom >= now - 1.1)
                        {
                            notify = true;
                        }
                    }
                    if (notify)
                    {
                        availabilityObserver.AvailabilityChanged();
                    }
                }
            }
        }

        public void TriggerResourceGranted(string type, Vector3? origin)
        {
            _resourceController.TriggerResourceGranted(type, origin);
        }

        /// <summary>
        /// The equipped item's id is not passed on; observers only learn that some item was
        /// equipped.
        /// </summary>
        public void OnItemEquip(string itemId)
        {
            foreach (IItemEquipObserver observer in new List<IItemEquipObserver>(_itemEquipObservers))
            {
                observer.OnItemEquip();
            }
        }

        public void OnItemPurchase()
        {
            foreach (IItemPurchaseObserver observer in new List<IItemPurchaseObserver>(_itemPurchaseObservers))
            {
                observer.OnItemPurchase();
            }
        }

        /// <summary>
        /// Also fires for disenchanted items. The item itself is not passed to observers.
        /// </summary>
        public void OnItemSell(StatefulItem item)
        {
            foreach (IItemSellObserver observer in new List<IItemSellObserver>(_itemSellObservers))
            {
                observer.OnItemSell();
            }
        }

        /// <summary>
        /// Observers of this item id are called first, then observers of every item.
        /// </summary>
        public void OnFusionStarted(string itemId)
        {
            if (_itemFusionStartObservers.ContainsKey(itemId))
            {
                foreach (IItemStartFusingObserver observer in new List<IItemStartFusingObserver>(_itemFusionStartObservers[itemId]))
                {
                    observer.OnItemFusingStarted();
                }
            }
            if (_itemFusionStartObservers.ContainsKey(LISTEN_TO_ALL_ITEMS_ID))
            {
                foreach (IItemStartFusingObserver observer in new List<IItemStartFusingObserver>(_itemFusionStartObservers[LISTEN_TO_ALL_ITEMS_ID]))
                {
                    observer.OnItemFusingStarted();
                }
            }
        }

        public void OnRegimentPurchase(string regimentId)
        {
            foreach (IRegimentPurchaseObserver observer in new List<IRegimentPurchaseObserver>(_regimentPurchaseObservers))
            {
                observer.OnRegimentPurchase(regimentId);
            }
        }

        public void OnUpgradePurchase()
        {
            foreach (IUpgradePurchaseObserver observer in new List<IUpgradePurchaseObserver>(_upgradePurchaseObservers))
            {
                observer.OnUpgradePurchase();
            }
        }

        /// <summary>
        /// The upgrade id and amount are not passed on to observers.
        /// </summary>
        public void OnDestroyUpgradeConfirmed(string upgradeId, int amount)
        {
            foreach (IUpgradeDestroyObserver observer in new List<IUpgradeDestroyObserver>(_upgradeDestroyObservers))
            {
                observer.OnDestroyUpgrade();
            }
        }

        public void OnProvinceUnlockedFinished(string provinceId)
        {
            foreach (IProvinceUnlockingObserver observer in new List<IProvinceUnlockingObserver>(_provinceUnlockingObservers))
            {
                observer.FinishedUnlock();
            }
        }

        /// <summary>
        /// Discovery is reported to the same province-unlocking observers as a finished unlock,
        /// through a different callback.
        /// </summary>
        public void OnProvinceDiscovered(string provinceId)
        {
            foreach (IProvinceUnlockingObserver observer in new List<IProvinceUnlockingObserver>(_provinceUnlockingObservers))
            {
                observer.FinishedDiscovery();
            }
        }

        public void OnProvinceUnlockedStart(string provinceId)
        {
            foreach (IProvinceUnlockStartObserver observer in new List<IProvinceUnlockStartObserver>(_provinceUnlockStartObservers))
            {
                observer.OnUnlockStart();
            }
        }

        /// <summary>
        /// The mission presenter is built once and shared by all observers. They receive null when
        /// the world map has no mission for the shire.
        /// </summary>
        public void OnMissionReplaced(string shireId)
        {
            var missionPresenter = GetMission(shireId);
            foreach (IMissionReplacedObserver observer in new List<IMissionReplacedObserver>(_missionReplacedObservers))
            {
                observer.HandleOnMissionReplaced(missionPresenter);
            }
        }

        public void OnFeatureUnlocked(FeatureType feature)
        {
            foreach (IFeatureUnlockedObserver observer in new List<IFeatureUnlockedObserver>(_featureUnlockedObservers))
            {
                observer.HandleOnFeatureUnlocked(feature);
            }
        }

        void OnConsumablePopupClosed(IRegimentPresenter regiment, bool didRegimentLevelUp)
        {
            foreach (IConsumablePopupClosedObserver observer in new List<IConsumablePopupClosedObserver>(_consumablePopupClosedObserver))
            {
                observer.OnConsumablePopupClosed(regiment, didRegimentLevelUp);
            }
        }

        public bool HasItemImprovementForAnyRegiment()
        {
            return _items.InventoryHaveBetterItemForAnyRegiment();
        }

        /// <summary>
        /// Stops at the first equipped item whose forge check is valid. The item presenters are
        /// rebuilt from the controller on every call.
        /// </summary>
        public bool HasAffordableForgeImprovementForAnyRegiment()
        {
            List<IItemPresenter> items = GetAllEquippedItems();
            for (var i = 0; i < items.Count; i++)
            {
                if (items[i].ForgingValidity.IsValid)
                {
                    return true; //there is a forgeable item on some regiment equipped
                }
            }

            return false;
        }

        /// <summary>
        /// Builds presenters for all owned regiments and stops at the first one with an upgrade
        /// improvement available.
        /// </summary>
        public bool HasUpgradeImprovementForAnyRegiment()
        {
            List<IRegimentPresenter> regiments = GetPlayerOwnedRegiments();
            for (var i = 0; i < regiments.Count; i++)
            {
                if (regiments[i].IsUpgradeImprovementAvailable())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any upgrade set of any owned regiment is claimable.
        /// </summary>
        public bool HasClaimableUpgradeSetBonusForAnyRegiment()
        {
            List<IRegimentPresenter> regiments = GetPlayerOwnedRegiments();
            for (var i = 0; i < regiments.Count; i++)
            {
                List<IRegimentUpgradeSetPresenter> sets = regiments[i].UpgradeSets;
                for (int j = 0; j < sets.Count; j++)
                {
                    if (sets[j].IsClaimable)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool CanPromoteAnyRegiment()
        {
            List<IRegimentPresenter> regiments = GetPlayerOwnedRegiments();
            for (var i = 0; i < regiments.Count; i++)
            {
                bool promotionAvailableAndAffordable = regiments[i].IsPromotionAvailableAndAffordable();
                if (promotionAvailableAndAffordable)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only locked regiments that have a shop item count, and the first affordable one settles
        /// the answer.
        /// </summary>
        public bool CanUnlockAnyRegiment()
        {
            var lockedRegiments = GetLockedRegiments();
            foreach (var presenter in lockedRegiments)
            {
                IShopItemPresenter shopItem = presenter.ShopItem;
                if (shopItem != null && shopItem.Affordable)
                {
                    return true;
                }
            }
            return false;
        }

        int GetSortId(IRegimentPresenter regiment)
        {
            return _regiments.GetPlayersRegiment(regiment.Id)._SortId;
        }

        /// <summary>
        /// Searches owned and locked regiments in sorted order. It returns the first active,
        /// recovering or locked regiment that lists an item with the same id. Regiments in other
        /// states are skipped, and no match gives null.
        /// </summary>
        public IRegimentPresenter GetRegimentEquippingItem(ItemPresenter itemPresenter)
        {
            List<IRegimentPresenter> regiments = GetAllRegiments();

            for (int i = 0; i < regiments.Count; i++)
            {
                IRegimentPresenter regimentPresenter = regiments[i];
                if (regimentPresenter.State == RegimentState.Active || regimentPresenter.State == RegimentState.Recovering || regimentPresenter.State == RegimentState.Locked)
                {
                    foreach (IItemPresenter item in regimentPresenter.Items)
                    {
                        if (item.Id == itemPresenter.Id)
                        {
                            return regimentPresenter;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Created on first request and reused afterwards. The other status observer getters below
        /// build a new object on each call.
        /// </summary>
        public IForgeStatusPresenter GetForgeStatusObserver()
        {
			if( forgeStatusObserver == null )
			{
				forgeStatusObserver = new ForgeStatusObserver( this );
			}

			return forgeStatusObserver;
        }

        public IProvinceUnlockingStatusPresenter GetProvinceUnlockStatusObserver()
        {
            return new ProvinceUnlockingStatusObserver(this);
        }

        public IMissionReplacedStatusPresenter GetMissionReplacedStatusObserver()
        {
            return new MissionReplacedStatusPresenter(this);
        }

        public IFeatureUnlockedPresenter GetFeatureUnlockedObserver()
        {
            return new FeatureUnlockedPresenter(this);
        }

        /// <summary>
        /// Returns a lazy sequence: costs are checked only as the result is enumerated, and a cost
        /// gives an entry only for its shortfall. Example: 500 gold needed with 320.4 available,
        /// which rounds to 320, yields a cost of 180 gold.
        /// </summary>
        public IEnumerable<ICostPresenter> MissingResources(IEnumerable<ICostPresenter> costs)
        {
            foreach (var cost in costs)
            {
                var availablePresenter = GetPlayerResource(cost.Type);
                int availableAmount = 0;
                if (availablePresenter != null)
                {
                    availableAmount = (int)Math.Round(availablePresenter.Amount);
                }

                if(cost.Amount > availableAmount)
                {
                    yield return new CostPresenter(cost.Type, (int)Math.Round(cost.Amount - availableAmount));
                }
            }
        }

        /// <summary>
        /// Collects the hard currency needed for direct hard-currency costs and for substituted
        /// shortfalls, and returns false at the first cost that cannot be covered. Example: 20 hard
        /// currency plus a gold shortfall priced at 40 needs 60, so with 50 available the result is
        /// false.
        /// </summary>
        public bool CanAfford(IEnumerable<ICostPresenter> costs, bool withSubstitution)
        {
            int hcNecessary = 0;
            int hcAvailable = GetAvailableResources();

            foreach (var cost in costs)
            {
                bool cannotAfford;
                hcNecessary = GetNecessaryAmount(cost, hcNecessary, withSubstitution, out cannotAfford);
                if (cannotAfford)
                {
                    return false;
                }
            }

            return hcAvailable >= hcNecessary;
        }

        /// <summary>
        /// Single-cost form of the check above, starting from a running total of 0.
        /// </summary>
        public bool CanAfford(ICostPresenter cost, bool withSubstitution)
        {
            int hcAvailable = GetAvailableResources();
            bool cannotAfford;
            int hcNecessary = GetNecessaryAmount(cost, 0, withSubstitution, out cannotAfford);
            return !cannotAfford && hcAvailable >= hcNecessary;
        }

        /// <summary>
        /// Returns the player's hard currency, rounded to an int.
        /// </summary>
        int GetAvailableResources()
        {
            int hcAvailable = 0;
            var hcPresenter = GetPlayerResource(GetHCType());
            if (hcPresenter != null)
            {
                hcAvailable = (int)Math.Round(hcPresenter.Amount);
            }
            return hcAvailable;
        }

        /// <summary>
        /// Marks the cost as having a hard-currency conversion, then adds the cost's own amount
        /// when it is hard currency. For a gold shortfall, the missing amount is stored first,
        /// because the substitution price reads MissingGold. A hard-currency shortfall, or one that
        /// may not or cannot be substituted, sets cannotAfford. Returns the running total passed in
        /// plus this cost's share.
        /// </summary>
        int GetNecessaryAmount(ICostPresenter cost, int hcNecessary, bool withSubstitution, out bool cannotAfford)
        {
            cost.HasHCConversion = true;
            cannotAfford = false;
            if (cost.Type == GetHCType())
            {
                hcNecessary += (int)Math.Round(cost.Amount);
            }

            var availablePresenter = GetPlayerResource(cost.Type);
            int availableAmount = 0;
            if (availablePresenter != null)
            {
                availableAmount = (int)Math.Round(availablePresenter.Amount);
            }

            if (cost.Amount > availableAmount)
            {
                if (cost.Type == "gold")
                {
                    cost.MissingGold = Mathf.RoundToInt(cost.Amount - availableAmount);
                }
                if (cost.Type != GetHCType() && withSubstitution && CanSubstituteResource(cost.Type))
                {
                    hcNecessary += GetHCSubstitutionValue(cost);
                }
                else
                {
                    cannotAfford = true;
                }
            }
            return hcNecessary;
        }

        /// <summary>
        /// An observer may watch several shop items. Both the per-observer item list and the
        /// observer list skip duplicates.
        /// </summary>
        public void RegisterAvailabilityObserver(ShopItem _shopItem, IAvailabilityChangeObserver observer)
        {
            if (!_shopItemObservers.ContainsKey(observer))
            {
                _shopItemObservers[observer] = new List<ShopItem>();
            }

            List<ShopItem> shopItems = _shopItemObservers[observer];
            if (!shopItems.Contains(_shopItem))
            {
                shopItems.Add(_shopItem);
            }

            if (!_availabilityChangeObservers.Contains(observer))
            {
                _availabilityChangeObservers.Add(observer);
            }
        }

        /// <summary>
        /// Removes the observer together with all the shop items it watched.
        /// </summary>
        public void UnregisterAvailabilityObserver(IAvailabilityChangeObserver observer)
        {
            if (_availabilityChangeObservers.Contains(observer))
            {
                _availabilityChangeObservers.Remove(observer);
            }

            if (_shopItemObservers.ContainsKey(observer))
            {
                _shopItemObservers.Remove(observer);
            }
        }

        /// <summary>
        /// Adds a feature-unlock listener; OnFeatureUnlocked calls these listeners when the feature
        /// controller raises its event.
        /// </summary>
        public void ListenFeatureUnlock(IFeatureUnlockedObserver observer)
        {
            if (!_featureUnlockedObservers.Contains(observer))
            {
                _featureUnlockedObservers.Add(observer);
            }
        }

        public void UnlistenFeatureUnlock(IFeatureUnlockedObserver observer)
        {
            if (_featureUnlockedObservers.Contains(observer))
            {
                _featureUnlockedObservers.Remove(observer);
            }
        }

        /// <summary>
        /// Tells each reload observer that the controllers finished reloading. The list copy lets
        /// observers unregister while handling it.
        /// </summary>
        public void TriggerReloadControllersFinished()
        {
            foreach (IReloadObserver observer in new List<IReloadObserver>(_reloadObservers))
            {
                observer.OnReload();
            }
        }

        public void RegisterReloadControllersFinished(IReloadObserver observer)
        {
            if (!_reloadObservers.Contains(observer))
            {
                _reloadObservers.Add(observer);
            }
        }

        public void UnregisterReloadControllersFinished(IReloadObserver observer)
        {
            if (_reloadObservers.Contains(observer))
            {
                _reloadObservers.Remove(observer);
            }
        }

        public void RegisterConsumablePopupClosedObserver(IConsumablePopupClosedObserver observer)
        {
            if (!_consumablePopupClosedObserver.Contains(observer))
            {
                _consumablePopupClosedObserver.Add(observer);
            }
        }

        public void UnregisterConsumablePopupClosedObserver(IConsumablePopupClosedObserver observer)
        {
            if (_consumablePopupClosedObserver.Contains(observer))
            {
                _consumablePopupClosedObserver.Remove(observer);
            }
        }
    }
}
