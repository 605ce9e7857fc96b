/*
 * Declares the read side that views draw on. It provides lookups that turn stateful game objects
 * and ids into presenter objects, and checks of affordability, equippability, rarity rules and
 * available improvements. It also handles the registration of observers for equips, purchases,
 * sales, fusing, upgrades, promotions, province unlocks, resources and timers. Each Register
 * method has an Unregister partner, except that the two fusion-start registrations share
 * UnRegisterFusionStart, and UnregisterAll is offered as well. IRewardActionExecutor sits beside
 * it for granting resources, features and regiment upgrades.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using UnityEngine;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter
{
    /// <summary>
    /// Grants take a supply type with an int amount, or a single feature or upgrade id.
    /// </summary>
    public interface IRewardActionExecutor
    {
        void AddResource(string supplyType, int amount);
        void AddFeature(string featureId);
        void AddRegimentUpgrade(string upgradeId);
    }

    /// <summary>
    /// Because it extends IFeatureUnlockedPresenter, every implementation also acts as a
    /// feature-unlock presenter itself.
    /// </summary>
    public interface IPresenterSource : IFeatureUnlockedPresenter
    {
        /// <summary>
        /// Regiments are looked up either by id or from the StatefulRegiment, and GetItem offers
        /// the same pair for items.
        /// </summary>
        IRegimentPresenter GetRegiment(string id);
        IRegimentPresenter GetRegiment(StatefulRegiment regiment);
        List<IRegimentPresenter> GetAllRegiments();
        /// <summary>
        /// sort defaults to true, so pass false only when the caller orders the list itself.
        /// </summary>
        List<IRegimentPresenter> GetPlayerOwnedRegiments(bool sort = true);
        List<IRegimentPresenter> GetLockedRegiments();

        IRegimentCollection GetRegimentCollection();

        IAbilityPresenter GetAbility(string id);
        List<IItemPresenter> GetItems();
        List<IBattleLogItemPresenter> GetBattleLogs();
        IItemPresenter GetItem(string id);
        IItemPresenter GetItem(StatefulItem item);
        IItemPresenter GetRewardItem(string id);
        int GetItemSellAmount(StatefulItem item);
        ItemFusionInformation GetFusionInformationForItem(StatefulItem item);
        int GetRarityIndex(string rarity);

        List<IUserResourcePresenter> GetPlayerResources();
        IUserResourcePresenter GetPlayerResource(string type);
        /// <summary>
        /// Builds a stat either from battle-configuration affected stats with a value, or from a
        /// StatType with an explicit isPercentage flag.
        /// </summary>
        IStatPresenter GetStat(BattleExtension.Configuration.NewAffectedStats affectedStats, float value);
        IStatPresenter GetStat(StatType type, float value, bool isPercentage);
        IUpgradePresenter GetUpgrade(string id);
        IUpgradePresenter GetRewardUpgrade(string id, int amount);
        IUpgradePresenter GetUpgradeForRegiment(string upgradeId, string regimentId);
        bool HasUpgradeOfPlayer(string upgradeId);
        /// <summary>
        /// Turns a dictionary from resource type to int amount into cost presenters. GetCost covers
        /// a single type and amount pair.
        /// </summary>
        List<ICostPresenter> GetCosts(Dictionary<string, int> cost);
        ICostPresenter GetCost(string type, int amount);
        List<IShopItemPresenter> GetInAppPurchases();
        IShopItemPresenter GetShopItem(string id);
        List<IShopItemPresenter> GetUnlockedShopItemsOfType(string type);
        bool HasUnlockedAnyShopItemOfType(string type);
        IRarityPresenter GetRarity(string rarity);
        bool HasUnlockedShopItem(ShopItemPresenter shopItemPresenter);
        /// <summary>
        /// CanSubstituteResource tells whether a resource type may be substituted. The two
        /// GetHCNecessaryForSubstitution overloads price either a set of costs or one cost as a
        /// single cost presenter.
        /// </summary>
        bool CanSubstituteResource(string type);
        ICostPresenter GetHCNecessaryForSubstitution(IEnumerable<ICostPresenter> costs);
        ICostPresenter GetHCNecessaryForSubstitution(ICostPresenter cost);

        bool IsAnyItemUpgrading();

        bool IsFeatureUnlocked(FeatureType feature);
        string GetHCType();
        List<IItemPresenter> GetEquippableItemsForRegimentOnSlot(string id, Slot slot);
        List<IItemPresenter> GetItemsForRegimentOnSlot(string id, Slot slot);
        bool IsItemAnImprovement(IItemPresenter item);
        bool IsItemAnImprovementComparedTo(IItemPresenter item, IItemPresenter comparedItem);
        ItemUpgradeRequirementCheck GetForgeValidity(StatefulItem item);
        int GetHardCurrencyForMissingResources(StatefulItem item);

        IAbilityPresenter GetRegimentAbility(string regimentId, string abilityId);
        IStatsPresenter GetRegimentStats(string regimentId);
        /// <summary>
        /// Previews the regiment's stats with a given item, upgrade or forging item in place, for
        /// comparison with GetRegimentStats.
        /// </summary>
        IStatsPresenter GetStatsForRegimentWithItem(string regimentId, string itemId);
        IStatsPresenter GetStatsForRegimentWithUpgrade(string regimentId, string upgradeId);
        IStatsPresenter GetStatsForRegimentWithForgingItem(string regimentId, string itemId);
        /// <summary>
        /// The argument is enemy army score divided by own army score, so 1200 against 1000 gives
        /// 1.2, and the result is an int skull rating.
        /// </summary>
        int CalculateSkullRating(double enemyArmyScoreDevidedByOwnArmyScore);

        /// <summary>
        /// Rarity rules tied to star level: whether a rarity is allowed at a level, the level a
        /// rarity needs, and all rarities usable at a level.
        /// </summary>
        bool CanEquipRarity(string rarity, int starLevel);
        int GetRequiredStarLevelForRarity(string rarity);
        List<IRarityPresenter> UsableItemRaritiesForStarLevel(int level);

        /// <summary>
        /// Waiting-time presenters for province unlocking, recovery of one or all regiments, and
        /// item fusing, alongside the item currently fusing and the province currently unlocking.
        /// </summary>
        IWaitingTimePresenter GetUnlockingTimeForProvince(IProvincePresenter province);
        IRecoveringWaitingTimePresenter GetRecoveryTimeForRegiment(IRegimentPresenter regiment);
        IRecoveringWaitingTimePresenter GetRecoveryAll();
        IWaitingTimePresenter GetFusingTimeForItem(IItemPresenter item);
        IItemPresenter GetFusingItem();
        IProvincePresenter GetProvinceUnlocking();
        List<IProvincePresenter> GetExplorableProvinces();

        bool HasItemReachedMaxLevel(StatefulItem item);
        List<IRegimentPresenter> GetRegimentsAbleToEquip(StatefulItem item);

        IRegimentPresenter GetRegimentEquippingItem(ItemPresenter itemPresenter);

        /// <summary>
        /// Status presenters for forging, province unlocking, mission replacement and feature
        /// unlocking, separate from the Register methods further down.
        /// </summary>
        IForgeStatusPresenter GetForgeStatusObserver();
        IProvinceUnlockingStatusPresenter GetProvinceUnlockStatusObserver();
        IMissionReplacedStatusPresenter GetMissionReplacedStatusObserver();
        IFeatureUnlockedPresenter GetFeatureUnlockedObserver();

        IPlayerInventoryPresenter Inventory { get; set; }
        IMissionPresenter GetMission(string shireId);
        IAssetBundleDownloadStatusPresenter GetAssetBundleDownloadStatus();
        /// <summary>
        /// withSubstitution decides whether a shortfall may be covered by substitution, the case
        /// that GetHCNecessaryForSubstitution prices.
        /// </summary>
        bool CanAfford(ICostPresenter cost, bool withSubstitution);
        bool CanAfford(IEnumerable<ICostPresenter> costs, bool withSubstitution);
        IEnumerable<ICostPresenter> MissingResources(IEnumerable<ICostPresenter> costs);
        void RegisterFusing(IItemPresenter item);
        void UnregisterFusing(IItemPresenter item);
        void RegisterItemEquip(IItemEquipObserver observer);
        void UnregisterItemEquip(IItemEquipObserver observer);
        void RegisterItemPurchase(IItemPurchaseObserver observer);
        void UnregisterItemPurchase(IItemPurchaseObserver observer);
        void RegisterItemSell(IItemSellObserver observer);
        void UnregisterItemSell(IItemSellObserver observer);
        void RegisterProvinceUnlocking(IProvinceUnlockingObserver observer);
        void UnregisterProvinceUnlocking(IProvinceUnlockingObserver observer);
        /// <summary>
        /// One overload listens to a single item id and the other to all items. Both are removed
        /// through the same UnRegisterFusionStart.
        /// </summary>
        void RegisterFusionStartOfItem(IItemStartFusingObserver observer, string idToListenTo);
        void RegisterFusionStartOfAllItems(IItemStartFusingObserver observer);
        void UnRegisterFusionStart(IItemStartFusingObserver observer);
        void RegisterUpgrading(IRegimentUpgradeObserver observer);
        void UnregisterUpgrading(IRegimentUpgradeObserver observer);
        void RegisterPromotion(IRegimentPromotionObserver observer);
        void UnregisterPromotion(IRegimentPromotionObserver observer);
        void RegisterUpgradePurchase(IUpgradePurchaseObserver observer);
        void UnregisterUpgradePurchase(IUpgradePurchaseObserver observer);
        void RegisterProvinceUnlockingStart(IProvinceUnlockStartObserver observer);
        void UnregisterProvinceUnlockingStart(IProvinceUnlockStartObserver observer);
        void RegisterUpgradeDestroy(IUpgradeDestroyObserver observer);
        void UnregisterUpgradeDestroy(IUpgradeDestroyObserver observer);
        void RegisterInAppProductObserver(IInAppProductsObserver observer);
        void UnregisterInAppProductObserver(IInAppProductsObserver observer);
        /// <summary>
        /// These recovery and resource registrations take presenters directly rather than observer
        /// interfaces.
        /// </summary>
        void RegisterRecovering(IRegimentPresenter regiment);
        void UnregisterRecovering(IRegimentPresenter regiment);
        void RegisterResourceChange(IUserResourcePresenter userResource);
        void UnregisterResourceChange(IUserResourcePresenter userResource);
        void RegisterRegimentPurchase(IRegimentPurchaseObserver observer);
        void UnregisterRegimentPurchase(IRegimentPurchaseObserver observer);
        void RegisterSupplyChange(ISupplyChangeObserver observer);
        void UnregisterSupplyChange(ISupplyChangeObserver observer);
        void RegisterReplacedMissionObserver(IMissionReplacedObserver observer);
        void UnregisterReplacedMissionObserver(IMissionReplacedObserver observer);
        void UnregisterAll();
        void RegisterReloadControllersFinished(IReloadObserver observer);
        void UnregisterReloadControllersFinished(IReloadObserver observer);
        void RegisterConsumablePopupClosedObserver(IConsumablePopupClosedObserver observer);
        void UnregisterConsumablePopupClosedObserver(IConsumablePopupClosedObserver observer);
        /// <summary>
        /// Yes or no checks across regiments for item, forge and upgrade improvements, claimable
        /// set bonuses, promotions and unlocks.
        /// </summary>
        bool HasItemImprovementForAnyRegiment();
        bool HasAffordableForgeImprovementForAnyRegiment();
        bool HasUpgradeImprovementForAnyRegiment();
        bool HasClaimableUpgradeSetBonusForAnyRegiment();
        bool CanPromoteAnyRegiment();
        bool CanUnlockAnyRegiment();
        /// <summary>
        /// Registration needs both the waiting time and its observer, while UnregisterWaiting needs
        /// only the observer.
        /// </summary>
        void RegisterWaitingTime(IWaitingTimePresenter availabilityWaitingTime, IWaitingTimeObserver observer);
        void UnregisterWaiting(IWaitingTimeObserver observer);
        /// <summary>
        /// Same shape as the waiting-time pair: the ShopItem is needed only to register.
        /// </summary>
        void RegisterAvailabilityObserver(ShopItem _shopItem, IAvailabilityChangeObserver observer);
        void UnregisterAvailabilityObserver(IAvailabilityChangeObserver observer);
        /// <summary>
        /// origin is a nullable Vector3, so a grant can be raised with or without a world position.
        /// </summary>
        void TriggerResourceGranted(string resource, Vector3? origin);
        /// <summary>
        /// Counterpart of RegisterReloadControllersFinished, for signalling that its observers
        /// should run.
        /// </summary>
        void TriggerReloadControllersFinished();
    }
}
