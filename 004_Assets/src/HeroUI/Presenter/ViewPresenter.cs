/*
 * Acts as the single facade the UI uses for game data and player actions. Init builds an
 * ActionExecutor for state-changing commands and a PresenterSource for read models and observer
 * registration. Most public methods unwrap presenters to ids and forward to one of those two
 * objects. Some queries skip the source and go straight to a feature controller (consumables,
 * merchants, bosses, expeditions). The subscription, PVSE and inventory presenters are created
 * lazily and cached, so Init has to run first to supply GameModel and the controllers; navigation,
 * merchant and recover-all presenters are built fresh on every call.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Presenter
{
	/// <summary>
	/// Implements both the view and the action interface, so this same instance is passed into
	/// presenters such as the subscription and merchant presenters that need to trigger actions
	/// back.
	/// </summary>
	public class ViewPresenter : IViewPresenter, IActionPresenter
	{
		/// <summary>
		/// Cached by GetSubscription; null until its first call.
		/// </summary>
		private HeroUI.Presenter.Objects.SubscriptionPresenter _subscription;
		private IPresenterSource _source;

		private IActionExecutor _actionExecutor;

		private HeroUI.Presenter.Objects.INetworkStatusPresenter _networkStatus;

		private Hero.Models.GameModel GameModel;
		private Hero.Controllers.FeatureController featureController;
		private Hero.Controllers.PVSEController pvseController;
		private Hero.Controllers.MerchantsController merchantsController;
		private Hero.Controllers.BossesController bossesController;
		private Hero.Controllers.ConsumablesController consumablesController;

		/// <summary>
		/// Backing field for the PVSEPresenter property, filled on first access.
		/// </summary>
		private HeroUI.Presenter.Objects.IPVSEPresenter _pvsePresenter;
		/// <summary>
		/// Set by Init and replaceable through InjectStateMachine; read each time a navigation bar
		/// presenter is built.
		/// </summary>
		private IUIExecutor _uiStateMachine;
		private Hero.Controllers.ResourceController resourceController;
		private SubscriptionController subcriptionCtrl;

		/// <summary>
		/// Backing field for the lazily created Inventory property.
		/// </summary>
		private HeroUI.Presenter.Objects.PlayerInventoryPresenter _inventory;

		/// <summary>
		/// Created first in Init because the daily login rewards controller needs it;
		/// ReplaceMissionTarget's tracking callback also builds its purchase call from it.
		/// </summary>
		public TrackingCallPresenter Tracking {get; private set;}

		public ViewPresenter ()
		{
		}

		/// <summary>
		/// Must be called before any other member. It creates the executor, the presenter source
		/// and the network status presenter, and stores the controllers that the lazy properties
		/// and forwarding methods read. Several parameters are only handed on to ActionExecutor or
		/// PresenterSource and are not kept here.
		/// </summary>
		public void Init (RegimentsController regimentsModel, ItemsController itemsModel, AbilitiesController abilitiesModel, SupplyController supplyModel, 
			ItemFusionController itemOperations, EventHistoryController eventLogs, ProvinceController provinceController, 
			ShopController shopController, TimerController timer, Hero.Network.NetworkController networkController, 
			FeaturesUnlockController featuresController, WorldMapController worldMapController, CostCurvesController costCurvesController, 
			MetaDataController metaDataController, GameConfig gameConfig, InvasionsController invasionsController, Cinematics.CinematicController cinematicsController, 
			Hero.Tracking.TrackingController trackingController, Hero.Controllers.PVSEController pvseController, 
			Hero.Controllers.FeatureController featureController, HeroUI.Leaderboard.LeaderboardsController leaderboardsCtrl, 
			Hero.Controllers.MerchantsController merchantsController, HeroUI.Download.ResourceDownload resourceDownload, 
			Hero.Controllers.ResourceController resourceController, Hero.Controllers.BossesController bossesController, 
			Hero.Models.GameModel gameModel, Hero.Controllers.ConsumablesController consumablesController, IUIExecutor uiStateMachine,
			PopupFactory popupFactory, Hero.Controllers.PendingActionsController pendingActionsController, Hero.Controllers.ExpeditionsController expeditions, 
			Hero.Controllers.RegimentUpgradesController newUpgrades, SubscriptionController subscriptions)
		{
			// Tracking has to exist before the next line, which passes it to the daily login
			// rewards controller.
			Tracking = new TrackingCallPresenter(this, trackingController);
			// The same controller instance goes to the action executor and is exposed as
			// DailyLoginRewardsPresenterSource, so collecting a reward and reading reward state
			// share one object.
			var dailyLoginRewardsPresenterSource = new Hero.Controllers.DailyLoginRewardsController(gameModel, pendingActionsController, networkController, Tracking, featureController);
			
			_actionExecutor = new ActionExecutor (regimentsModel, abilitiesModel, itemsModel, itemOperations, shopController, worldMapController, invasionsController, cinematicsController, consumablesController, pvseController, dailyLoginRewardsPresenterSource, newUpgrades);
			_source = new PresenterSource(regimentsModel, abilitiesModel, itemsModel, supplyModel, itemOperations, eventLogs, provinceController, timer, shopController, featuresController, worldMapController, costCurvesController, metaDataController, gameConfig, invasionsController, resourceDownload, gameModel, resourceController, popupFactory, newUpgrades);
			// Wraps the network controller's status monitor; UnregisterAll later clears this
			// presenter's observers.
			_networkStatus = new HeroUI.Presenter.Objects.NetworkStatusPresenter(networkController.StatusMonitor);
			
			WorldMap3DActions = new HeroUI.Presenter.Actions.WorldMap3DActions ();
			NameValidation = new NameValidationPresenter(gameConfig);
			this.featureController = featureController;
			this.pvseController = pvseController;
			this.LeaderboardsCtrl = leaderboardsCtrl;
			this.merchantsController = merchantsController;
			this.bossesController = bossesController;
			this.consumablesController = consumablesController;
			this.DailyLoginRewardsPresenterSource = dailyLoginRewardsPresenterSource;
			this.GameConfig = gameConfig;
			this.GameModel = gameModel;
			this._uiStateMachine = uiStateMachine;
			this.ExpeditionsCtrl = expeditions;
			this.resourceController = resourceController;
			// Reading Inventory here creates the PlayerInventoryPresenter from _source, GameModel
			// and resourceController and caches it. This line therefore has to stay after those
			// three fields are assigned, or the cached presenter would be built with null values.
			this._source.Inventory = this.Inventory;
			this.subcriptionCtrl = subscriptions;
		}
		/// <summary>
		/// Built on the first call from the user's subscription entry and the configured
		/// subscription entry for the same key, then cached. Later calls return the same presenter
		/// without re-reading the session or config. TryGetValue leaves either argument null when
		/// its key is absent, and the presenter receives that null.
		/// </summary>
		public HeroUI.Presenter.Objects.ISubscriptionPresenter GetSubscription()
		{
			if(this._subscription == null)
			{
				ParsedSubscription activeSubcription = null;
				this.GameModel.User.ParsedUserSession.user.subscriptions.TryGetValue("diamonds.subscription.30days",out activeSubcription);
				ParsedSubscriptionConfig subscriptionBaseInfo = null;
				this.GameModel.Config.ConfigFile.subscriptions.TryGetValue("diamonds.subscription.30days",out subscriptionBaseInfo);
				this._subscription = new HeroUI.Presenter.Objects.SubscriptionPresenter(this._source,this,this.GameModel,this.subcriptionCtrl,activeSubcription,subscriptionBaseInfo,"currency.diamonds.subscription.30days","diamonds.subscription.30days");
			}
			return this._subscription;
		}

		/// <summary>
		/// Replaces the state machine given to Init; navigation bar presenters built after this
		/// call use the new one.
		/// </summary>
		public void InjectStateMachine(IUIExecutor _uiStateMachine)
		{
			this._uiStateMachine = _uiStateMachine;
		}
		
		public HeroUI.Leaderboard.LeaderboardsController LeaderboardsCtrl { get; private set; }
		public Hero.Controllers.ExpeditionsController ExpeditionsCtrl { get; private set; }
		/// <summary>
		/// The same object as ExpeditionsCtrl, exposed through its action interface.
		/// </summary>
		public Hero.Controllers.IExpeditionActions ExpeditionActions {get{ return this.ExpeditionsCtrl; }}
		/// <summary>
		/// Reads the presenter held by the expeditions controller rather than going through
		/// _source.
		/// </summary>
		public HeroUI.Presenter.Objects.IExpeditionDataPresenter GetExpeditions()
		{
			return this.ExpeditionsCtrl.ExpeditionPresenter;
		}

		public Hero.Controllers.IMerchantActions MerchantActions { get {return this.merchantsController;}}
		public Hero.Controllers.IDailyLoginRewardsPresenterSource DailyLoginRewardsPresenterSource {get; private set;}
		
		/// <summary>
		/// Created on first access from GameModel and the feature and PVSE controllers, then
		/// reused.
		/// </summary>
		public HeroUI.Presenter.Objects.IPVSEPresenter PVSEPresenter
		{
			get
			{
				if(this._pvsePresenter == null)
				{
					this._pvsePresenter = new HeroUI.Presenter.Objects.PVSEPresenter(this.GameModel, this.featureController, this.pvseController);
				}

				return this._pvsePresenter;
			}
		}

		/// <summary>
		/// Created on first access and cached. Init reads it once to hand the same instance to
		/// _source, so the source and the callers of GetUpgrade and GetGroupedUpgrades share one
		/// inventory presenter.
		/// </summary>
		public HeroUI.Presenter.Objects.IPlayerInventoryPresenter Inventory
		{
			get
			{
				if (this._inventory == null)
					this._inventory = new HeroUI.Presenter.Objects.PlayerInventoryPresenter(this._source, this.GameModel, this.resourceController);

				return this._inventory;
			}
		}

		public HeroUI.Presenter.Actions.IWorldMap3DActions WorldMap3DActions { get; private set; }

		public NameValidationPresenter NameValidation {get; private set;}

		public GameConfig GameConfig { get; private set; }

		/// <summary>
		/// Returns a new presenter on each call, bound to whichever state machine is current at
		/// that moment.
		/// </summary>
		public HeroUI.Presenter.Objects.WorldmapUiStatePresenter GetNavigationBarPresenter()
		{
			return new HeroUI.Presenter.Objects.WorldmapUiStatePresenter(this._uiStateMachine);
		}
		
		public HeroUI.Presenter.Objects.IRegimentPresenter GetRegiment(string id)
		{
			return _source.GetRegiment(id);
		}
		
		public List<HeroUI.Presenter.Objects.IRegimentPresenter> GetAllRegiments()
		{
			return _source.GetAllRegiments();
		}
		
		public List<HeroUI.Presenter.Objects.IRegimentPresenter> GetUnlockedPlayerRegiments()
		{
			return _source.GetPlayerOwnedRegiments(true);
		}

		public HeroUI.Presenter.Objects.IRegimentCollection GetRegimentCollection()
		{
			return _source.GetRegimentCollection();
		}
		
		public HeroUI.Presenter.Objects.IAbilityPresenter GetAbility(string id)
		{
			return _source.GetAbility(id);
		}
		
		public List<HeroUI.Presenter.Objects.IItemPresenter> GetItems()
		{
			return _source.GetItems();
		}

		public List<HeroUI.Presenter.Objects.IBattleLogItemPresenter> GetBattleLogs ()
		{
			return _source.GetBattleLogs();
		}
		
		public HeroUI.Presenter.Objects.IItemPresenter GetItem(string id)
		{
			return _source.GetItem (id);
		}

		public HeroUI.Presenter.Objects.IItemPresenter GetRewardItem(string id)
		{
			return _source.GetRewardItem (id);
		}
		
		/// <summary>
		/// Consumable queries bypass _source and go straight to the consumables controller.
		/// </summary>
		public bool HasConsumable()
		{
			return consumablesController.HasConsumable();
		}
		
		public HeroUI.Presenter.Objects.IConsumablePresenter GetConsumable(string consumableId)
		{
			return consumablesController.GetConsumable(consumableId);
		}

		/// <summary>
		/// Uses the GetConsumable overload that also takes an amount; the controller has no
		/// separate create call here.
		/// </summary>
		public HeroUI.Presenter.Objects.IConsumablePresenter CreateConsumable(string consumableId, int amount)
		{
			return consumablesController.GetConsumable(consumableId, amount);
		}
		
		public List<HeroUI.Presenter.Objects.IConsumablePresenter> GetConsumables()
		{
			return consumablesController.GetConsumables();
		}
		
		/// <summary>
		/// Returns the item the source reports as currently fusing.
		/// </summary>
		public HeroUI.Presenter.Objects.IItemPresenter GetItemUpgrading()
		{
			return _source.GetFusingItem ();
		}


		public HeroUI.Presenter.Objects.IProvincePresenter GetProvinceUnlocking()
		{
			return _source.GetProvinceUnlocking();
		}
		
		/// <summary>
		/// Passes the score ratio through unchanged; the rating itself is computed by the source.
		/// </summary>
		public int CalculateSkullRating(double enemyArmyScoreDevidedByOwnArmyScore)
		{
			return _source.CalculateSkullRating(enemyArmyScoreDevidedByOwnArmyScore);
		}
		
		public List<HeroUI.Presenter.Objects.IProvincePresenter> GetExplorableProvinces()
		{
			return _source.GetExplorableProvinces();
		}

		public HeroUI.Presenter.Objects.IMissionPresenter GetMission(string shireId)
		{
			return _source.GetMission(shireId);
		}
		
		public HeroUI.Presenter.Objects.IAssetBundleDownloadStatusPresenter GetAssetBundleDownloadStatus ()
		{
			return _source.GetAssetBundleDownloadStatus();
		}

		public List<HeroUI.Presenter.Objects.IShopItemPresenter> GetInAppPurchases ()
		{
			return _source.GetInAppPurchases();
		}

		public HeroUI.Presenter.Objects.IShopItemPresenter GetShopItem(string id)
		{
			return _source.GetShopItem(id);
		}

		public List<HeroUI.Presenter.Objects.IShopItemPresenter> GetUnlockedShopItemsOfType(string type)
		{
			return _source.GetUnlockedShopItemsOfType(type);
		}

		public bool HasUnlockedAnyShopItemOfType(string type)
		{
			return _source.HasUnlockedAnyShopItemOfType(type);
		}

		public List<HeroUI.Presenter.Objects.IUserResourcePresenter> GetPlayerResources()
		{
			return _source.GetPlayerResources();
		}
		
		/// <summary>
		/// Builds a new MerchantPresenter on every call. The regeneration cost's resource and
		/// amount are turned into a cost presenter through _source, and this instance is passed in
		/// so the presenter can trigger actions.
		/// </summary>
		public HeroUI.Presenter.Objects.IMerchantPresenter GetMerchant()
		{
			var merchant = merchantsController.GetMerchant();
			var regenCost = merchantsController.GetRegenerationCost();
			var costPresenter = _source.GetCost(regenCost.resource, regenCost.amount);
	
			var merchantPresenter = new HeroUI.Presenter.Objects.MerchantPresenter(_source, this, merchant, costPresenter);
			return merchantPresenter;
		}
		
		/// <summary>
		/// Boss lookup goes directly to the bosses controller, not through _source.
		/// </summary>
		public HeroUI.Presenter.Objects.IBossPresenter GetBossForShire(string shireId)
		{
			return bossesController.GetBossForShire(shireId);
		}
		
		/// <summary>
		/// Both overloads forward to the source's matching substitution calculation, one for a set
		/// of costs and one for a single cost.
		/// </summary>
		public HeroUI.Presenter.Objects.ICostPresenter GetHCNecessaryForSubstitution(IEnumerable<HeroUI.Presenter.Objects.ICostPresenter> costs)
		{
			return _source.GetHCNecessaryForSubstitution(costs);
		}

		public HeroUI.Presenter.Objects.ICostPresenter GetHCNecessaryForSubstitution(HeroUI.Presenter.Objects.ICostPresenter cost)
		{
			return _source.GetHCNecessaryForSubstitution(cost);
		}

		public HeroUI.Presenter.Objects.IRarityPresenter GetRarity(string rarity) 
		{
			return _source.GetRarity (rarity);
		}

		public HeroUI.Presenter.Objects.IUserResourcePresenter GetPlayerResource(string type) 
		{
			return _source.GetPlayerResource (type);
		}

		/// <summary>
		/// Upgrade lookups go through the Inventory property, which creates the inventory presenter
		/// if it does not exist yet. Reward upgrades come from _source instead.
		/// </summary>
		public HeroUI.Presenter.Objects.IUpgradePresenter GetUpgrade(string id)
		{
			return this.Inventory.GetUpgrade(id);
		}
		
		public HeroUI.Presenter.Objects.IUpgradePresenter GetRewardUpgrade(string id, int amount)
		{
			return _source.GetRewardUpgrade(id, amount);
		}
		
		public List<HeroUI.Presenter.Objects.IUpgradePresenter> GetGroupedUpgrades()
		{
			return this.Inventory.Upgrades;
		}

		public bool IsFeatureUnlocked(FeatureType feature) 
		{
			return _source.IsFeatureUnlocked(feature);
		}
		
		/// <summary>
		/// Each of these Has and Can properties asks the source again on every read; nothing is
		/// cached here.
		/// </summary>
		public bool HasUpgradeForAnyRegiment
		{
			get
			{
				return _source.HasUpgradeImprovementForAnyRegiment();
			}
		}

		public bool HasClaimableUpgradeSetBonusForAnyRegiment
		{
			get
			{
				return _source.HasClaimableUpgradeSetBonusForAnyRegiment();
			}
		}

		public bool CanPromoteAnyRegiment
		{
			get
			{
				return _source.CanPromoteAnyRegiment();
			}
		}
		
		public bool CanUnlockAnyRegiment
		{
			get
			{
				return _source.CanUnlockAnyRegiment();
			}
		}
		
		/// <summary>
		/// Only the ids of the regiment and item are passed on, so both arguments must be non-null.
		/// </summary>
		public HeroUI.Presenter.Objects.IStatsPresenter GetStatsForRegimentWithItem(HeroUI.Presenter.Objects.IRegimentPresenter regiment, HeroUI.Presenter.Objects.IItemPresenter item)
		{
			return _source.GetStatsForRegimentWithItem(regiment.Id, item.Id);
		}
		
		public List<HeroUI.Presenter.Objects.IItemPresenter> GetEquippableItemsForRegimentOnSlot(HeroUI.Presenter.Objects.IRegimentPresenter regiment, HeroUI.Presenter.Objects.Slot slot)
		{
			return _source.GetEquippableItemsForRegimentOnSlot(regiment.Id, slot);
		}
		
		public List<HeroUI.Presenter.Objects.IItemPresenter> GetItemsForRegimentOnSlot(HeroUI.Presenter.Objects.IRegimentPresenter regiment, HeroUI.Presenter.Objects.Slot slot)
		{
			return _source.GetItemsForRegimentOnSlot(regiment.Id, slot);
		}

		public bool HasItemImprovementForAnyRegiment
		{
			get
			{
				return _source.HasItemImprovementForAnyRegiment();
			}
		}
		
		public bool HasAffordableForgeImprovementForAnyRegiment
		{
			get 
			{
				return _source.HasAffordableForgeImprovementForAnyRegiment();
			}
		}
		
		/// <summary>
		/// The equip tracking event is built and sent before the executor performs the equip.
		/// </summary>
		public void EquipItem(HeroUI.Presenter.Objects.IRegimentPresenter regiment, HeroUI.Presenter.Objects.IItemPresenter item)
		{
			var trackingData = new Hero.Tracking.TrackEquipData(item, regiment);
			trackingData.send();
			_actionExecutor.EquipItem(regiment.Id, item.Id);
		}

		public void StartUpgrade(HeroUI.Presenter.Objects.IRegimentPresenter regiment, HeroUI.Presenter.Objects.IRegimentUpgradeSetPresenter regimentSet,
								HeroUI.Presenter.Objects.IRegimentUpgradeSetItemPresenter regimentSetItem)
		{
			// Passes four ids, the last one being the upgrade id taken from the set item.
			_actionExecutor.StartUpgrade(regiment.Id, regimentSet.Id, regimentSetItem.Id, regimentSetItem.Upgrade.Id);
		}

		public void FinishUpgradeSet(HeroUI.Presenter.Objects.IRegimentPresenter regiment, HeroUI.Presenter.Objects.IRegimentUpgradeSetPresenter regimentSet)
		{
			_actionExecutor.FinishUpgradeSet(regiment.Id, regimentSet.Id);
		}
		
		/// <summary>
		/// SellItem hands the whole presenter to the executor, while ForgeItem passes only the id.
		/// </summary>
		public void SellItem(IItemPresenter item)
		{
			_actionExecutor.SellItem(item);
		}
		
		public void ForgeItem(IItemPresenter item)
		{
			_actionExecutor.ForgeItem(item.Id);
		}
		
		public void BuyShopItem(IShopItemPresenter shopItem, Observers.ITransactionObserver purchaseObserver)
		{
			_actionExecutor.BuyShopItem(shopItem, purchaseObserver);	
		}
		
		public void ApplyConsumable(IRegimentPresenter regiment, IConsumablePresenter consumable, Action onSuccess)
		{
			_actionExecutor.ApplyConsumable(regiment, consumable.Id, onSuccess);
		}

		public void ReloadInAppShopItems()
		{
			_actionExecutor.ReloadInAppShopItems();
		}

		public void BuyInAppShopItem(IShopItemPresenter shopItem, String source, Action onSuccess, Action onFail)
		{
			_actionExecutor.BuyInAppShopItem(shopItem.Id, source, onSuccess, onFail);
		}
		
		/// <summary>
		/// The quantity comes from the presenter's own SellAmount, not from the caller.
		/// </summary>
		public void SellUpgrade(IUpgradePresenter upgrade)
		{
			_actionExecutor.SellUpgrades(upgrade.Id, upgrade.SellAmount);
		}
		
		/// <summary>
		/// isRewarded defaults to false and is passed to the executor unchanged.
		/// </summary>
		public void RecoverRegiment(IRegimentPresenter regiment, bool isRewarded = false)
		{
			_actionExecutor.RecoverRegiment(regiment.Id, isRewarded);
		}
		
		public void RecoverAll()
		{
			_actionExecutor.RecoverAll ();
		}

		public void PromoteRegiment(IRegimentPresenter regiment, IStarPromotionPresenter nextStarLevel)
		{
			_actionExecutor.PromoteRegiment (regiment, nextStarLevel);
		}

		/// <summary>
		/// Builds a new RegimentCollection over _source on every call.
		/// </summary>
		public HeroUI.Presenter.Objects.IRegimentCollection GetRecoverAll()
		{
			return new HeroUI.Presenter.Objects.RegimentCollection (this._source);
		}

		public void InstantFinishUpgrade(IRegimentPresenter regiment)
		{
			_actionExecutor.InstantFinishUpgrade(regiment.Id);
		}
		
		public void InstantFinishForging(IItemPresenter item)
		{
			_actionExecutor.InstantFinishForging(item.Id);	
		}
		
		public Observers.IProvinceUnlockingStatusPresenter GetProvinceUnlockStatusObserver()
		{
			return _source.GetProvinceUnlockStatusObserver();
		}
		
		public Observers.IMissionReplacedStatusPresenter GetMissionReplacedStatusObserver()
		{
			return _source.GetMissionReplacedStatusObserver();
		}
		
		public Observers.IFeatureUnlockedPresenter GetFeatureUnlockedObserver()
		{
			return _source.GetFeatureUnlockedObserver();
		}
		
		public Observers.IForgeStatusPresenter GetForgeStatusObserver()
		{
			return _source.GetForgeStatusObserver();
		}
		
		/// <summary>
		/// Each navigation button getter builds a new presenter over _source per call, so callers
		/// keep the instance they receive.
		/// </summary>
		public INavigationPresenter GetBarracksButtonPresenter()
		{
			return new Objects.BarracksNavigationPresenter(_source);
		}
		
		public INavigationPresenter GetDrillSgtButtonPresenter()
		{
			return new Objects.DrillSgtNavigationPresenter(_source);
		}

		public INavigationPresenter GetForgeButtonPresenter()
		{
			return new Objects.ForgeNavigationPresenter(_source);	
		}
		
		public INavigationPresenter GetWorldMapButtonPresenter()
		{
			return new Objects.MapNavigationPresenter(_source);
		}
		
		/// <summary>
		/// Set only by SetSelectedRegiment; null when no regiment is selected.
		/// </summary>
		public Objects.ISelectedRegimentPresenter SelectedRegiment {get; private set;}

		public HeroUI.Presenter.Objects.INetworkStatusPresenter NetworkStatus
		{
			get 
			{
				return this._networkStatus;
			}
		}
		
		/// <summary>
		/// A non-null regiment creates a new presenter from its id and the source, so only the id
		/// is kept. Null clears the selection.
		/// </summary>
		public void SetSelectedRegiment(Objects.IRegimentPresenter regiment)
		{
			if (regiment != null) {
				SelectedRegiment = new Objects.SelectedRegimentPresenter (this._source, regiment.Id);
			} else {
				SelectedRegiment = null;
			}
		}

		/// <summary>
		/// Detaches observers from both the presenter source and the network status presenter.
		/// </summary>
		public void UnregisterAll()
		{
			_source.UnregisterAll();
            this.NetworkStatus.UnregisterAll();
		}
		
		/// <summary>
		/// withSubstitution is forwarded to the source unchanged in both overloads.
		/// </summary>
		public bool CanAfford(Objects.ICostPresenter cost, bool withSubstitution)
		{
			return _source.CanAfford(cost, withSubstitution);
		}

		public bool CanAfford(IEnumerable<Objects.ICostPresenter> costs, bool withSubstitution)
		{
			return _source.CanAfford(costs, withSubstitution);
		}
		
		public IEnumerable<Objects.ICostPresenter> MissingResources(IEnumerable<Objects.ICostPresenter> costs)
		{
			return _source.MissingResources(costs);
		}
		
		public void StartMission(string shireId)
		{
			_actionExecutor.StartMission(shireId);
		}
		
		/// <summary>
		/// Overload that forwards the mission's id to StartMission(string).
		/// </summary>
		public void StartMission(Objects.IMissionPresenter mission)
		{
			StartMission(mission.Id);
		}
		
		public void ReplaceMissionTarget(Objects.IMissionPresenter mission)
		{
			// Materialized once so the length check and the tracking callback read the same cost
			// entries, even if ReplacementCost is a lazy sequence.
			var cost = mission.ReplacementCost.ToArray();
			var hasCost = cost.Length != 0;
			
			// hasCost tells the executor whether the replacement costs anything. The lambda is
			// only handed over as a callback, so tracking is sent only when the executor invokes
			// it.
			_actionExecutor.ReplaceMissionTarget(mission.Id, hasCost, () =>
			{
				var trackingData = Tracking.createPurchaseCall();
				if(hasCost)
				{
					// Cost parameters are attached only when there is a cost; a free replacement
					// sends the call without them.
					trackingData.SetCostParameters(cost);
				}

				// PVP missions report the enemy PVP id as the card; all others report the enemy
				// army id.
				if(mission.IsPvp)
				{
					trackingData.Item = Hero.Tracking.TrackPurchaseData.TARGET_REPLACE_PVP;
					trackingData.Card = mission.EnemyPVPid;
				}
				else
				{
					trackingData.Item = Hero.Tracking.TrackPurchaseData.TARGET_REPLACE_PVE;
					trackingData.Card = mission.EnemyArmyId;
				}

				trackingData.Details = mission.Difficulty.ToString();
				// Difference between the replacement availability time and the current time, for
				// example 1000 - 940 = 60.
				trackingData.Timer = mission.ReplacementAvailableAt - HeroTime.UtcNowUnix;
				trackingData.send();
			});
		}
		
		/// <summary>
		/// Each outcome has its own callback, and only the success callback receives a string.
		/// </summary>
		public void SetPlayerName(string newName, Action<string> OnSuccess, Action OnNotAllowed,
			Action OnNotAvailable, Action OnInternalError)
		{
			_actionExecutor.SetPlayerName(newName, OnSuccess, OnNotAllowed, OnNotAvailable, OnInternalError);
		}

		public void AllowAssetBundleCellularDownload(bool value)
		{
			_actionExecutor.AllowAssetBundleCellularDownload(value);
		}
		
		public void PlayCinematic(string id)
		{
			_actionExecutor.PlayCinematic(id);
		}
		
		public void MountAssault(IPVSELevelPresenter selectedLevel, Action onFinished)
		{
			_actionExecutor.MountAssault(selectedLevel, onFinished);
		}
		
		/// <summary>
		/// Observer registration forwards to _source and is paired with the matching unregister
		/// method.
		/// </summary>
		public void RegisterInAppProductObserver(Observers.IInAppProductsObserver observer)
		{
			_source.RegisterInAppProductObserver(observer);
		}
		
		public void UnregisterInAppProductObserver(Observers.IInAppProductsObserver observer)
		{
			_source.UnregisterInAppProductObserver(observer);
		}
		
		public void ListenUpgradeState(Observers.IRegimentUpgradeObserver upgradeObserver)
		{
			_source.RegisterUpgrading(upgradeObserver);
		}
		
		public void UnlistenUpgradeState(Observers.IRegimentUpgradeObserver upgradeObserver)
		{
			_source.UnregisterUpgrading(upgradeObserver);
		}

		public void RegisterWaitingTime(Objects.IWaitingTimePresenter waitingPresenter, Objects.IWaitingTimeObserver waitingObserver)
		{
			_source.RegisterWaitingTime(waitingPresenter, waitingObserver);
		}
		
		public void UnregisterWaiting(Objects.IWaitingTimeObserver observer)
		{
			_source.UnregisterWaiting(observer);
		}

		/// <summary>
		/// origin is optional, and a null value is passed through to the source.
		/// </summary>
		public void TriggerResourceGranted(string resource, Nullable<Vector3> origin)
		{
			_source.TriggerResourceGranted(resource, origin);
		}

		/// <summary>
		/// Builds a new reward preview presenter over _source for each call.
		/// </summary>
		public Objects.IRewardPreviewPresenter CreateRewardPreview(ParsedRewardPreview reward)
		{
			return new Objects.RewardPreviewPresenter(reward, this._source);
		}

		public void TriggerReloadControllersFinished ()
		{
			this._source.TriggerReloadControllersFinished();
		}

		/// <summary>
		/// Runs through the action executor, which received the daily login rewards controller in
		/// Init.
		/// </summary>
		public void CollectDailyLoginReward()
		{
			_actionExecutor.CollectDailyLoginReward();
		}
	}
}
