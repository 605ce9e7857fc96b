/*
 * Mirrors regiment upgrade events from RegimentUpgradesController onto the stateful regiment
 * objects that RegimentsController hands out. The constructor subscribes three handlers to the
 * controller's events. Each handler looks up the player's regiment by id, resolves upgrade configs
 * from ConfigModel and applies them through LegacyRegimentUpgradeLogic. The applied-upgrade and
 * claimed-set handlers also move the matching item or set to Finished. RegimentUpgradesController
 * creates this object and calls Dispose from its own Dispose.
 */
using HeroLinq;

namespace Hero.Controllers
{
	public class LegacyUpgradesGlue
	{
		private RegimentsController _legacyRegimentsController;
		private RegimentUpgradesController _upgradesController;
		private Models.ConfigModel _config;

		public LegacyUpgradesGlue(
			RegimentsController legacyRegimentsController,
			RegimentUpgradesController upgradesController,
			Models.ConfigModel config)
		{
			_legacyRegimentsController = legacyRegimentsController;

			_upgradesController = upgradesController;
			// The events are Action properties, so += reads the current delegate, combines it with
			// the handler and writes it back through the setter.
			_upgradesController.OnUpgradeApplied += HandleOnUpgradeApplied;
			_upgradesController.OnSetClaimed += HandleOnSetClaimed;
			_upgradesController.OnBonusUpgradeApplied += HandleOnBonusUpgradesApplied;

			_config = config;
		}

		private void HandleOnUpgradeApplied(string regimentId, string upgradeId, string setId, int setIndex)
		{
			var statefulRegiment = _legacyRegimentsController.GetPlayersRegiment(regimentId);
			var config = _config.GetUpgradeConfig(upgradeId);

			// The upgrade's effect is applied before the set item is marked, and it is applied
			// even when no matching item is found below.
			LegacyRegimentUpgradeLogic.ApplyToRegiment(config, statefulRegiment);

			StatefulRegimentUpgradeSet set = statefulRegiment._UpgradeSetStates[setId];
			// Items are matched by an Id string equal to the numeric set index, so setIndex 2
			// finishes the item whose Id is "2". If no item has that Id, nothing is marked.
			StatefulRegimentUpgradeSetItem finishedItem = set.Upgrades.FirstOrDefault(u => u.Id == setIndex.ToString());
			if (finishedItem != null)
			{
				finishedItem.State = UpgradeSetItemState.Finished;
			}
		}

		private void HandleOnBonusUpgradesApplied(string regimentId, System.Collections.Generic.List<string> upgrades)
		{
			var statefulRegiment = _legacyRegimentsController.GetPlayersRegiment(regimentId);
			// Upgrades are applied in list order, one config lookup each. An empty list leaves the
			// regiment unchanged.
			for(var i = 0; i < upgrades.Count; i++)
			{
				var config = _config.GetUpgradeConfig(upgrades[i]);
				LegacyRegimentUpgradeLogic.ApplyToRegiment(config, statefulRegiment);
			}
		}

		private void HandleOnSetClaimed(string regimentId, string setId)
		{
			var statefulRegiment = _legacyRegimentsController.GetPlayersRegiment(regimentId);
			var set = statefulRegiment._UpgradeSetStates[setId];
			if(set != null)
			{
				set.State = UpgradeSetState.Finished;
			}

			var config = _config.GetUpgradeSets(setId);
			// The set's completionBonus ids are applied here as well. This adds them to the legacy
			// regiment, while RegimentUpgradesController applies the same ids to the session data
			// before raising OnSetClaimed.
			for (int i = 0; i < config.completionBonus.Length; i++)
			{
				var completionBonus = config.completionBonus[i];
				var upgradeConfig = _config.GetUpgradeConfig(completionBonus);

				LegacyRegimentUpgradeLogic.ApplyToRegiment(upgradeConfig, statefulRegiment);
			}
		}

		public void Dispose()
		{
			_upgradesController.OnUpgradeApplied -= HandleOnUpgradeApplied;

			_config = null;
			_upgradesController = null;
			_legacyRegimentsController = null;
		}
	}

}
