/*
 * Manages regiment upgrades against the parsed user session. Each command method sends a network
 * command through GameFlowManager._NetworkPopupSender and then applies the same change locally
 * right away, without waiting for the reply; the reply only runs an optional onFinished callback.
 * Local application deducts inventory and cost, runs RegimentUpgradeLogic on the session regiment
 * and sets state strings to "finished". It then raises OnUpgradeApplied, OnSetClaimed,
 * OnBonusUpgradeApplied or OnUpgradeDestroyed. The LegacyUpgradesGlue created in the constructor
 * listens to the first three and repeats each change on the legacy regiment objects.
 */
using Hero.Models;
using Hero.Network;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hero.Controllers
{
	public class RegimentUpgradesController
	{

		public System.Action<string, string, string, int> OnUpgradeApplied { get; set; }
		public System.Action<string, int> OnUpgradeDestroyed { get; set; }
		public System.Action<string, string> OnSetClaimed { get; set; }

		public System.Action<string, System.Collections.Generic.List<string>> OnBonusUpgradeApplied { get; set; }

		UserModel _userModel;
		Models.ConfigModel _configModel;
		Models.GameModel _gameModel;
		IResourceController _resourceController;

		LegacyUpgradesGlue _legacyUpgradesGlue;

		public RegimentUpgradesController(
			Models.GameModel gameModel,
			IResourceController resourceController,
			TimerController timerController,
			RegimentsController legacyRegiments)
		{
			_userModel = gameModel.User;
			_configModel = gameModel.Config;
			_gameModel = gameModel;
			_resourceController = resourceController;
			// The glue subscribes to this instance's events inside its constructor, so the legacy
			// regiments are updated from the first event onward.
			_legacyUpgradesGlue = new LegacyUpgradesGlue(legacyRegiments, this, _configModel);
		}

		public void Dispose()
		{
			_legacyUpgradesGlue.Dispose();
			_legacyUpgradesGlue = null;
			_userModel = null;
			_configModel = null;
			_resourceController = null;
		}

		#region Apply Upgrade

		public void ApplyUpgradeCommand(string regimentId, string upgradeId, string setId, int setIndex, Action onFinished = null)
		{
			var userId = IdentityPreferences.GetIdentity("userId");
			var command =  new Network.UpgradeRegimentInSet(userId, regimentId, setIndex.ToString(), setId);
			
			GameFlowManager._NetworkPopupSender.SendWithDiff(command, _gameModel, () =>
			{
				DebugLog.Info("OnStartUpgradeServerResponse");
				if(onFinished != null)
				{
					onFinished();
				}
			});

			// Local state changes as soon as the command is sent, before the server responds;
			// onFinished runs only later, when the response arrives.
			ApplyUpgradeToRegiment(regimentId, upgradeId, setId, setIndex);
		}

		public void FinishSetCommand(string regimentId, string setId, Action onFinished = null)
		{
			var userId = IdentityPreferences.GetIdentity("userId");

			var command = new Network.FinishRegimentUpgradeSet(userId, regimentId, setId);
			GameFlowManager._NetworkPopupSender.SendWithDiff(command, _gameModel, () =>
			{
				DebugLog.Info("OnFinishSetCommandServerResponse");
				if (onFinished != null)
				{
					onFinished();
				}
			});

			// Like ApplyUpgradeCommand, the local update runs immediately after the send rather
			// than in the response callback.
			FinishUpgradeSet(regimentId, setId);
		}

		public void FinishUpgradeSet(string regimentId, string setId)
		{
			// The order is: mark the set finished, apply its completion bonuses, then raise
			// OnSetClaimed so the glue can mirror both changes.
			MarkUpgradeSetFinished(regimentId, setId);
			ApplyBonusUpgrades(regimentId, setId);

			if (OnSetClaimed != null)
			{
				OnSetClaimed(regimentId, setId);
			}
		}

		void MarkUpgradeSetFinished(string regimentId, string setId)
		{
			var regiment = _userModel.ParsedUserSession.user.regiments[regimentId];
			DebugLog.Info("setting upgrade set Id({0}) regiment {1} to finished", setId, regimentId);
			var set = regiment.upgradeSetStates[setId];
			// Set and item states are plain strings. CanUpgradeBeUsedByAnyRegiment compares them
			// against "open".
			set.state = "finished";
		}

		void ApplyBonusUpgrades(string regimentId, string setId)
		{
			var regiment = _userModel.ParsedUserSession.user.regiments[regimentId];
			var set = _configModel.GetUpgradeSets(setId);

			for (int i = 0; i < set.completionBonus.Length; i++)
			{
				var upgradeId = set.completionBonus[i];
				// This uses the two-argument private overload with upgradeId first. Bonus upgrades
				// take nothing from inventory and cost no resources.
				ApplyUpgradeToRegiment(upgradeId, regimentId);
			}
		}

		/// <summary>
		/// Public overload with regimentId first. It consumes exactly one unit of inventory and
		/// pays the configured cost before it applies the effect and marks the set item.
		/// </summary>
		public void ApplyUpgradeToRegiment(string regimentId, string upgradeId, string setId, int setIndex)
		{	
			DeductUpgradeFromInventory(upgradeId, 1);
			DeductCostOfUpgrade(upgradeId);

			ApplyUpgradeToRegiment(upgradeId, regimentId);
			ApplyUpgradeToUpgradeSet(regimentId, setId, setIndex);

			if (OnUpgradeApplied != null)
			{
				OnUpgradeApplied(regimentId, upgradeId, setId, setIndex);
			}

		}

		#endregion

		#region Sell Upgrade

		public void SellUpgradeCommand(string upgradeId, int amount, Action onFinished = null)
		{
			// A zero or negative amount is raised to 1, so a request for 0 sells one unit.
			amount = Math.Max(1, amount);
			var userId = IdentityPreferences.GetIdentity("userId");

			var command = new Network.DestroyRegimentUpgrade(userId, upgradeId, amount);

			GameFlowManager._NetworkPopupSender.SendWithDiff(command, _gameModel, () =>
			{
				DebugLog.Info("OnSellUpgradeCommandRequestFinished");
				if (onFinished != null)
				{
					onFinished();
				}
			});

			SellUpgrade(upgradeId, amount);

		}

		public void SellUpgrade(string upgradeId, int amount)
		{
			DeductUpgradeFromInventory(upgradeId, amount);
			// Revenue is granted once per unit sold. Selling 3 grants config.revenue three times,
			// even when fewer than 3 were in inventory.
			for (int i = 0; i < amount; i++)
			{
				GrantRevenue(upgradeId);
			}

			if (OnUpgradeDestroyed != null) 
			{
				OnUpgradeDestroyed (upgradeId, amount);
			}
		}

		#endregion

		#region Inventory & Resource Management

		void GrantRevenue(string upgradeId)
		{
			var config = _configModel.GetUpgradeConfig(upgradeId);
			_resourceController.GrantResource(config.revenue);
		}

		void DeductCostOfUpgrade(string upgradeId)
		{
			var config = _configModel.GetUpgradeConfig(upgradeId);
			_resourceController.DeductResource(config.cost);
		}
		 
		void DeductUpgradeFromInventory(string upgradeId, int amount)
		{
			var upgradeInventory = _userModel.GetUpgradeInventory(upgradeId);
			// A missing entry, or one already at 0, is left alone. Otherwise the count is clamped
			// at 0: 2 owned minus 5 leaves 0.
			if (upgradeInventory != null && upgradeInventory.amount > 0) 
			{
				upgradeInventory.amount = Math.Max(0, upgradeInventory.amount - amount);
			}
			
			// The inventory notification is sent every time, including when nothing was deducted.
			_userModel.NotifyValueChanged("user.inventory.regimentUpgrades", _userModel.ParsedUserSession.user.inventory.regimentUpgrades);
		}

		#endregion

		#region Apply to Regiment

		void ApplyUpgradeToUpgradeSet(string regimentId, string setId, int setIndex)
		{
			var regiment = _userModel.ParsedUserSession.user.regiments[regimentId];
			DebugLog.Info("setting upgrade set Id({0}).setIndexId({1})={2} of regiment {3} to finished", setId, setIndex, regimentId, regimentId);
			var items = regiment.upgradeSetStates[setId].upgrades;

			// An index outside the items array is ignored, and the call then changes nothing.
			if (setIndex >= 0 && setIndex < items.Length) {
				items[setIndex].state = "finished";
				return;
			}
		}

		void ApplyUpgradeToRegiment(string upgradeId, string regimentId)
		{
			// Before the user model is initialized, upgrade effects are skipped silently. An
			// unknown upgradeId, which gives a null config, is skipped too.
			if (!_userModel.IsInitialized)
			{
				return;
			}

			var config = _configModel.GetUpgradeConfig(upgradeId);
			if (config != null)
			{
				var regiment = _userModel.ParsedUserSession.user.regiments[regimentId];
				RegimentUpgradeLogic.ApplyToRegiment(config, regiment);
			}
		}

		public bool HasUpgrade(string upgradeId)
		{
			var upgradeInventory = _userModel.GetUpgradeInventory(upgradeId);

			return upgradeInventory != null && upgradeInventory.amount > 0;
		}

		/// <summary>
		/// Applies each id directly, with no inventory or cost deduction, then raises one
		/// OnBonusUpgradeApplied event carrying the whole list.
		/// </summary>
		public void ApplyBonusUpgradesImmediately(string regimentId, List<string> upgradeIDs)
		{
			for (int i = 0; i < upgradeIDs.Count; i++)
			{
				ApplyUpgradeToRegiment(upgradeIDs[i], regimentId);
			}

			if(OnBonusUpgradeApplied != null)
			{
				OnBonusUpgradeApplied(regimentId, upgradeIDs);
			}
		}
		#endregion

		/// <summary>
		/// Returns true if any regiment has an "open" set containing an "open" item for this
		/// upgradeId. Items in sets in any other state are not counted.
		/// </summary>
		public bool CanUpgradeBeUsedByAnyRegiment(string upgradeId)
		{
			foreach(var regiment in _userModel.ParsedUserSession.user.regiments)
			{
				foreach(var set in regiment.Value.upgradeSetStates)
				{
					if(set.Value.state == "open")
					{
						for (int i = 0; i < set.Value.upgrades.Length; i++)
						{
							var upgrade = set.Value.upgrades[i];
							if(upgrade.state == "open" && upgrade.upgradeId == upgradeId)
							{
								return true;
							}
						}
					}
					
				}
			}

			return false;
		}
	}

}
