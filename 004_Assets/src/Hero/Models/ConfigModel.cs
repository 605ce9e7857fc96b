/*
 * Holds one parsed config file with its hash and answers id lookups into it. Each lookup
 * dictionary stays null until its getter first needs it, and is then built from the current
 * config. LoadFile and Clear reset all of them to null, so the next lookup rebuilds from whatever
 * file is loaded then. Getters return null, or 0 for rarity, when no config is loaded or the id is
 * unknown.
 */
using System.Collections.Generic;
using Hero.Models;

namespace Hero.Models
{
	public class ConfigModel

	{
		private Dictionary<string, ParsedShireConfig> shires;
		private Dictionary<string, Regiment> regiments;
		private Dictionary<string, ParsedRegimentTemplate> regimentTemplates;
		private Dictionary<string, ParsedRegimentUpgrade> upgradeConfigs;
		private Dictionary<string, int> rarityLevelLookup;
		private Dictionary<string, ParsedRegimentUpgradeSets> upgradeSets;

		public ParsedConfigFile ConfigFile { get; private set; }

		public bool IsInitialized {
			get {
				return ConfigFile != null;
			}
		}

		public string LoadedConfigHash { get; private set; }

		public void LoadFile (ParsedConfigFile config, string hash)
		{
			// Clear runs first so that dictionaries built from the previous config are dropped;
			// without it, getters would keep answering from stale data.
			Clear ();
			ConfigFile = config;	
			LoadedConfigHash = hash;
		}

		public void Clear ()
		{
			ConfigFile = null;
			LoadedConfigHash = null;         
			shires = null;
			regiments = null;
			regimentTemplates = null;
			upgradeConfigs = null;
			rarityLevelLookup = null;
			upgradeSets = null;
		}

		#region mapping

		
		void createUpgradeSetsLookup ()
		{
			if (ConfigFile != null) {
				upgradeSets = new Dictionary<string, ParsedRegimentUpgradeSets> ();
				// Entries are keyed by id; when two share an id, the later one silently overwrites
				// the earlier.
				for (int i = 0; i < ConfigFile.regimentUpgradeSets.Length; i++) {
					var upgrade = ConfigFile.regimentUpgradeSets [i];
					upgradeSets [upgrade.id] = upgrade;
				}
			}
		}

		void createUpgradesLookup ()
		{
			if (ConfigFile != null) {
				upgradeConfigs = new Dictionary<string, ParsedRegimentUpgrade> ();
				for (int i = 0; i < ConfigFile.regimentUpgrades.Length; i++) {
					var upgrade = ConfigFile.regimentUpgrades [i];
					upgradeConfigs [upgrade.id] = upgrade;
				}
			}
		}

		void createShiresLookup ()
		{
			if (ConfigFile != null) {		
				shires = new Dictionary<string, ParsedShireConfig> ();
				foreach (var shire in ConfigFile.shires) {
					shires [shire.id] = shire;
				}
			}
		}

		void createRegimentsLookup ()
		{
			if (ConfigFile != null) {		
				// Regiments and templates are built together, so calling either getter fills both
				// dictionaries.
				regiments = new Dictionary<string, Regiment> ();
				regimentTemplates = new Dictionary<string, ParsedRegimentTemplate> ();
				foreach (var reg in ConfigFile.regiments) {
					regiments [reg.id] = reg;
				}
				foreach (var reg in ConfigFile.regiment_templates) {
					regimentTemplates [reg.id] = reg;
				}
			}
		}
		
		void createRarityLookup ()
		{

			if (ConfigFile != null) {
				rarityLevelLookup = new Dictionary<string, int> ();
				var rarities = ConfigFile.gameconfig.itemConfig.rarities;
				for (int i = 0; i < rarities.Length; i++) {
					// The rank is the position in the rarities array, so the third listed rarity
					// maps to 2.
					rarityLevelLookup [rarities [i].rarity] = i;
				}
			}
		}

		public int GetRarityIndex (string rarity)
		{
			if (rarityLevelLookup == null) {
				createRarityLookup ();
			}
			// 0 doubles as the default: an unknown rarity or a missing config gives the same
			// result as the first rarity in the array.
			int rarityRank = 0;
			if (rarityLevelLookup != null) {
				rarityLevelLookup.TryGetValue (rarity, out rarityRank);
			}
			return rarityRank;
		}

		public Regiment GetRegimentConfig (string regimentId)
		{
			// With no config loaded the lookup stays null, so each call retries the build and
			// returns null.
			if (regiments == null) {
				createRegimentsLookup ();
			}
			Regiment reg = null;
			if (regiments != null) {
				regiments.TryGetValue (regimentId, out reg);
			}
			return reg;
		}

		public ParsedRegimentTemplate GetRegimentTemplate (string regimentId)
		{
			if (regimentTemplates == null) {
				createRegimentsLookup ();
			}
			ParsedRegimentTemplate reg = null;
			if (regimentTemplates != null) {
				regimentTemplates.TryGetValue (regimentId, out reg);
			}
			return reg;
		}

		public ParsedShireConfig GetShire (string _ShireId)
		{
			if (shires == null) {
				createShiresLookup ();
			}
			ParsedShireConfig shire = null;
			if (shires != null) {
				shires.TryGetValue (_ShireId, out shire);
			}
			return shire;
		}

		public ParsedRegimentUpgrade GetUpgradeConfig (string upgradeId)
		{
			if (upgradeConfigs == null) {
				createUpgradesLookup ();
			}
			ParsedRegimentUpgrade upgrade = null;
			if (upgradeConfigs != null) {
				upgradeConfigs.TryGetValue (upgradeId, out upgrade);
			}
			return upgrade;
		}

		public ParsedRegimentUpgradeSets GetUpgradeSets (string setId)
		{
			if (upgradeSets == null) {
				createUpgradeSetsLookup ();
			}
			ParsedRegimentUpgradeSets upgradeSet = null;
			if (upgradeSets != null) {
				upgradeSets.TryGetValue (setId, out upgradeSet);
			}
			return upgradeSet;
		}

		#endregion
	}
}
