/*
 * Declares the entry point through which UI views read game state as presenter objects and
 * subscribe to changes. Lookups take string ids and return per-entity presenter interfaces. List
 * getters return whole collections. Read-only bool properties answer questions that span all
 * regiments. Observer registration comes in matched pairs (Register/Unregister, Listen/Unlisten),
 * so a view that subscribes is expected to make the paired call when it stops listening.
 * UnregisterAll is the bulk counterpart of those pairs. Cost helpers accept either one cost or a
 * sequence, and the affordability checks take an explicit substitution flag.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using Hero.Network;
using Hero.Controllers;
using HeroUI.Presenter.Actions;
using HeroUI.Presenter.Observers;
using HeroUI.Leaderboard;
using UnityEngine;

namespace HeroUI.Presenter
{
    public interface IViewPresenter
    {
        
        IRegimentPresenter GetRegiment(string id);

        List<IRegimentPresenter> GetUnlockedPlayerRegiments();
        List<IRegimentPresenter> GetAllRegiments();

        IRegimentCollection GetRegimentCollection();

        IAbilityPresenter GetAbility(string id);

        List<IUpgradePresenter> GetGroupedUpgrades();
        IUpgradePresenter GetUpgrade(string id);
        /// <summary>
        /// Unlike GetUpgrade, this also takes an amount, so the returned presenter is tied to a
        /// quantity as well as an id.
        /// </summary>
        IUpgradePresenter GetRewardUpgrade(string id, int amount);

        List<IItemPresenter> GetItems();

        List<IBattleLogItemPresenter> GetBattleLogs();
        
        IItemPresenter GetItem(string id);
        IItemPresenter GetRewardItem(string id);

        List<IShopItemPresenter> GetInAppPurchases();
        IShopItemPresenter GetShopItem(string id);
        List<IShopItemPresenter> GetUnlockedShopItemsOfType(string type);
        bool HasUnlockedAnyShopItemOfType(string type);

        bool HasConsumable();
        IConsumablePresenter GetConsumable(string consumableId);
        /// <summary>
        /// Takes an explicit amount, whereas GetConsumable takes only the id.
        /// </summary>
        IConsumablePresenter CreateConsumable(string consumableId, int amount);
        List<IConsumablePresenter> GetConsumables();


        IItemPresenter GetItemUpgrading();
        IProvincePresenter GetProvinceUnlocking();
        
        List<IProvincePresenter> GetExplorableProvinces();
        
        IMissionPresenter GetMission(string shireId);

        IAssetBundleDownloadStatusPresenter GetAssetBundleDownloadStatus();

        IUserResourcePresenter GetPlayerResource(string type);
        List<IUserResourcePresenter> GetPlayerResources();

        /// <summary>
        /// The two overloads accept a sequence of costs or a single cost, and each yields one
        /// ICostPresenter for the substitution.
        /// </summary>
        ICostPresenter GetHCNecessaryForSubstitution(IEnumerable<ICostPresenter> costs);
        ICostPresenter GetHCNecessaryForSubstitution(ICostPresenter cost);

        IRarityPresenter GetRarity(string rarity);
        IMerchantPresenter GetMerchant();

        IBossPresenter GetBossForShire(string shireId);

        IRewardPreviewPresenter CreateRewardPreview(ParsedRewardPreview reward);

        /// <summary>
        /// The argument is a ratio. Its parameter name gives it as the enemy army score over the
        /// player's own score, so an enemy at 1200 against an own score of 800 passes 1.5. The
        /// result is an int rating.
        /// </summary>
        int CalculateSkullRating(double enemyArmyScoreDevidedByOwnArmyScore);

        Boolean IsFeatureUnlocked(FeatureType feature);
        /// <summary>
        /// The withSubstitution flag lets the caller decide whether substitution counts toward
        /// affording the cost. The overload below applies the same choice to several costs.
        /// </summary>
        Boolean CanAfford(ICostPresenter cost, Boolean withSubstitution);
        Boolean CanAfford(IEnumerable<ICostPresenter> costs, Boolean withSubstitution);
        IStatsPresenter GetStatsForRegimentWithItem(IRegimentPresenter regiment, IItemPresenter item);
        /// <summary>
        /// The parameter named id is a regiment presenter, not a string. This returns the
        /// equippable items for that slot, while the next method returns all items for it.
        /// </summary>
        List<IItemPresenter> GetEquippableItemsForRegimentOnSlot(IRegimentPresenter id, Slot slot);
        List<IItemPresenter> GetItemsForRegimentOnSlot(IRegimentPresenter id, Slot slot);

        /// <summary>
        /// The read-only flags from here down aggregate over every regiment rather than one.
        /// </summary>
        bool HasItemImprovementForAnyRegiment { get; }
        bool HasAffordableForgeImprovementForAnyRegiment { get; }

        bool HasUpgradeForAnyRegiment { get; }

        bool HasClaimableUpgradeSetBonusForAnyRegiment { get; }

        bool CanPromoteAnyRegiment { get; }

        bool CanUnlockAnyRegiment { get; }

        IRegimentCollection GetRecoverAll();

        /// <summary>
        /// Each of these returns a presenter that UI code observes for forge, province unlock,
        /// mission replacement or feature unlock events.
        /// </summary>
        IForgeStatusPresenter GetForgeStatusObserver();
        IProvinceUnlockingStatusPresenter GetProvinceUnlockStatusObserver();
        IMissionReplacedStatusPresenter GetMissionReplacedStatusObserver();
        IFeatureUnlockedPresenter GetFeatureUnlockedObserver();

        INavigationPresenter GetBarracksButtonPresenter();
        INavigationPresenter GetDrillSgtButtonPresenter();
        INavigationPresenter GetForgeButtonPresenter();
        INavigationPresenter GetWorldMapButtonPresenter();
        /// <summary>
        /// Unlike the button getters above, this returns the concrete WorldmapUiStatePresenter
        /// class instead of an interface.
        /// </summary>
        WorldmapUiStatePresenter GetNavigationBarPresenter();

        ISelectedRegimentPresenter SelectedRegiment { get; }
        IWorldMap3DActions WorldMap3DActions { get; }

        INetworkStatusPresenter NetworkStatus { get; }

        TrackingCallPresenter Tracking { get; }

        void UnregisterAll();

        /// <summary>
        /// Takes costs and returns the costs that are lacking. Item, shop item and star promotion
        /// presenters expose the same idea as properties.
        /// </summary>
        IEnumerable<ICostPresenter> MissingResources(IEnumerable<ICostPresenter> costs);

        NameValidationPresenter NameValidation { get; }
      
        GameConfig GameConfig { get; }
        
        IPVSEPresenter PVSEPresenter { get; }

        LeaderboardsController LeaderboardsCtrl { get; }

        IMerchantActions MerchantActions { get; }
        IDailyLoginRewardsPresenterSource DailyLoginRewardsPresenterSource { get; }

        IExpeditionActions ExpeditionActions { get; }
        IExpeditionDataPresenter GetExpeditions();

        IPlayerInventoryPresenter Inventory { get; }
        ISubscriptionPresenter GetSubscription();
        
        void RegisterInAppProductObserver(IInAppProductsObserver observer);
        void UnregisterInAppProductObserver(IInAppProductsObserver observer);

        void ListenUpgradeState(IRegimentUpgradeObserver upgradeStateObserver);
        void UnlistenUpgradeState(IRegimentUpgradeObserver upgradeStateObserver);

        /// <summary>
        /// Registration takes both a presenter and an observer, but removal takes only the
        /// observer, so the observer identifies the registration.
        /// </summary>
        void RegisterWaitingTime(IWaitingTimePresenter waitingPresenter, IWaitingTimeObserver waitingObserver);
        void UnregisterWaiting(IWaitingTimeObserver observer);

        /// <summary>
        /// The origin is nullable, so callers without a world position pass null.
        /// </summary>
        void TriggerResourceGranted(String resource, Vector3? origin);

    }
}
