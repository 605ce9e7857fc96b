/*
 * Maps each screen action to one controller call, first turning presenter objects and string ids
 * into the controllers' regiment and item objects. It keeps no state beyond the controller
 * references set in the constructor, and callbacks are handed on unchanged. Mission starts go
 * through the GameFlowManager singleton and the cellular-download switch through
 * AssetBundleSettings, not through a stored controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter
{
	/// <summary>
	/// Carries out the player's actions from the screens through the controllers that own them (they change the local
	/// state and send the command to the backend).
	/// </summary>
	public class ActionExecutor : IActionExecutor
	{
		/// <summary>
		/// Category that the in-app purchase lookup in BuyInAppShopItem searches.
		/// </summary>
		private const string IN_APP_SHOP_CATEGORY = "diamondShop";

		private RegimentsController _regiments;
		private ItemsController _items;
		private ItemFusionController _itemOperations;
		private ShopController _shop;
		private WorldMapController _worldMap;
		private InvasionsController _invasions;
		private Cinematics.CinematicController _cinematics;
		private Hero.Controllers.ConsumablesController _consumables;
		private Hero.Controllers.PVSEController _pvse;
		private Hero.Controllers.DailyLoginRewardsController _dailyLoginRewards;
		private Hero.Controllers.RegimentUpgradesController _upgrades;

		public ActionExecutor(RegimentsController regiments, AbilitiesController abilities, ItemsController items, ItemFusionController itemOperations,
			ShopController shop, WorldMapController worldMap, InvasionsController invasions, Cinematics.CinematicController cinematics,
			Hero.Controllers.ConsumablesController consumables, Hero.Controllers.PVSEController pvse,
			Hero.Controllers.DailyLoginRewardsController dailyLoginRewards, Hero.Controllers.RegimentUpgradesController upgrades)
		{
			_regiments = regiments;
			_items = items;
			_itemOperations = itemOperations;
			_shop = shop;
			_worldMap = worldMap;
			_invasions = invasions;
			_cinematics = cinematics;
			_consumables = consumables;
			_pvse = pvse;
			_dailyLoginRewards = dailyLoginRewards;
			_upgrades = upgrades;
		}

		public void EquipItem(string regimentId, string itemId)
		{
			_items.EquipItem(_regiments.GetPlayersRegiment(regimentId), _items.GetStatefulItem(itemId));
		}

		public void FinishUpgradeSet(string regimentId, string setId)
		{
			_upgrades.FinishSetCommand(regimentId, setId);
		}

		public void StartUpgrade(string regimentId, string setId, string setUpgradeId, string upgradeId)
		{
			// setUpgradeId must parse as an int, or int.Parse throws; the controller takes
			// upgradeId before setId.
			_upgrades.ApplyUpgradeCommand(regimentId, upgradeId, setId, int.Parse(setUpgradeId));
		}

		public void SellItem(IItemPresenter item)
		{
			// Sells at least one id even when SellAmount is 0 or negative, and never more ids than
			// exist: with 5 ids and SellAmount 3, the first 3 are sold one by one. ToList copies
			// the ids first, so the loop runs over a fixed list while each sale goes to the
			// controller.
			foreach (string itemId in item.Ids.Take(Math.Max(1, item.SellAmount)).ToList())
			{
				_itemOperations.SellItem(itemId);
			}
		}

		public void ForgeItem(string itemId)
		{
			_itemOperations.UpgradeItem(itemId);
		}

		public void BuyShopItem(IShopItemPresenter shopItem, ITransactionObserver transactionStatusObserver)
		{
			_shop.PurchaseShopItem(shopItem, transactionStatusObserver);
		}

		public void ApplyConsumable(IRegimentPresenter regiment, string consumableId, Action onSuccess)
		{
			_consumables.ApplyConsumable(regiment, consumableId, onSuccess);
		}

		public void BuyInAppShopItem(string inAppShopItemId, string source, Action onSuccess, Action onFail)
		{
			// Searches only the diamond-shop category of the shop feature. An unknown id leaves
			// shopItem null, and that null is still handed to the purchase call.
			var shopItem = _shop.GetInAppPurchases(FeatureType.Shop, IN_APP_SHOP_CATEGORY).Keys.FirstOrDefault(item => item._Id == inAppShopItemId);
			_shop.PurchaseInAppShopItem(shopItem, source, onSuccess, onFail);
		}

		public void ReloadInAppShopItems()
		{
			_shop.ReloadInAppPurchaseProducts();
		}

		public void RecoverRegiment(string regimentId, bool isRewarded = false)
		{
			_regiments.RecoverRegimentIfAffordable(_regiments.GetPlayersRegiment(regimentId), isRewarded);
		}

		public void RecoverAll()
		{
			_regiments.RecoverAllRegimentsIfAffordable();
		}

		public void PromoteRegiment(IRegimentPresenter regiment, IStarPromotionPresenter nextStarLevel)
		{
			var cost = nextStarLevel.PromotionCost;
			// The promotion cost is passed as its type and its amount cast to int, together with
			// the next star level's upgrade ids.
			_regiments.PromoteRegiment(_regiments.GetPlayersRegiment(regiment.Id), cost.Type, (int)cost.Amount, nextStarLevel.Upgrades.Select(upgrade => upgrade.Id).ToList());
		}

		public void SellUpgrade(string upgradeId)
		{
			// A single sale is the same command with an amount of 1.
			_upgrades.SellUpgradeCommand(upgradeId, 1);
		}

		public void SellUpgrades(string upgradeId, int amount)
		{
			_upgrades.SellUpgradeCommand(upgradeId, amount);
		}

		public void InstantFinishUpgrade(string regimentId)
		{
			// Only logs a warning; no controller call is made.
			Unsupported("InstantFinishUpgrade");
		}

		public void InstantFinishForging(string itemId)
		{
			_itemOperations.InstantFinishUpgrade(itemId);
		}

		public void StartMission(string missionId)
		{
			// Looks the mission up by id on the world map and starts it through the
			// GameFlowManager singleton.
			GameFlowManager._Instance.NewBattle(_worldMap.GetMission(missionId));
		}

		public void ReplaceMissionTarget(string missionId, bool force, Action OnSuccess)
		{
			_invasions.ReplaceTarget(missionId, force, OnSuccess);
		}

		public void PlayCinematic(string id)
		{
			_cinematics.Play(id);
		}

		public void SetPlayerName(string newName, Action<string> OnSuccess, Action OnNotAllowed, Action OnNotAvailable, Action OnInternalError)
		{
			// Name changes go through the invasions controller, with callbacks for success and
			// each refusal reason.
			_invasions.SetPlayerName(newName, OnSuccess, OnNotAllowed, OnNotAvailable, OnInternalError);
		}

		public void AllowAssetBundleCellularDownload(bool value)
		{
			AssetBundleSettings.AllowCellularDownload(value);
		}

		public void MountAssault(IPVSELevelPresenter selectedLevel, Action onFinished)
		{
			_pvse.MountAssault(selectedLevel, onFinished);
		}

		public void CollectDailyLoginReward()
		{
			_dailyLoginRewards.CollectDailyLoginReward();
		}

		// the client has no backend command for this action
		private static void Unsupported(string action)
		{
			DebugLog.Warning("ActionExecutor: {0} has no backend command in this client", action);
		}
	}
}
