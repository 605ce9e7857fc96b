/*
 * Presents one training card by pairing its configuration, resolved once from the game model at
 * construction, with live lookups. The held Amount is read from the user's inventory on each
 * access, and names, rarity, stats, ability, costs and affordability are derived on demand through
 * the presenter source. AffectedStats turns the configured stat changes into stat presenters and
 * skips zeros. UseCosts feeds the affordability and missing-resource members.
 */
using System.Collections.Generic;
using System.Linq;
using Hero.Controllers;
using Hero.Models;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A training card (regiment upgrade) of the configuration with the number of it the player holds: its names, art,
	/// the stats, ability or bonus it brings, what applying it costs and selling it brings.
	/// </summary>
	public class UpgradePresenter : IUpgradePresenter
	{
		private readonly IPresenterSource _source;
		private readonly GameModel _model;
		private readonly ParsedRegimentUpgrade _config;

		public UpgradePresenter(IPresenterSource source, GameModel model, string id, IResourceController resourceController)
		{
			_source = source;
			_model = model;
			_config = model.Config.GetUpgradeConfig(id);
			Id = id;
		}

		public string Id { get; private set; }

		public virtual int Amount
		{
			get
			{
				// Takes the first inventory entry with this id; a card the player does not hold
				// yields 0. Being virtual, a subclass can report another amount.
				var held = _model.User.ParsedUserSession.user.inventory.regimentUpgrades.FirstOrDefault(upgrade => upgrade.id == Id);
				return held == null ? 0 : held.amount;
			}
		}

		public int SellAmount { get; set; }

		public string IconName { get { return _config.artId; } }

		public string Quality { get { return _config.quality; } }

		public int QualityLevel { get { return _source.GetRarityIndex(Quality); } }

		public string Name { get { return LocalizationManager.GetLocalizedString(NamingConventions.Localization.RegimentUpgradeTitle(Id)); } }

		public string Description
		{
			get { return LocalizationManager.GetLocalizedString(NamingConventions.Localization.RegimentUpgradeDescription(Id)); }
		}

		public int Duration { get { return _config.duration; } }

		public List<IStatPresenter> AffectedStats
		{
			get
			{
				// Rows come in a fixed order, and a change of zero gives no row, e.g. hp 0 and
				// armor 5 give a single Armor row.
				var stats = new List<IStatPresenter>();
				var changes = _config.details.stats;
				if (changes != null)
				{
					AddStat(stats, StatType.Hitpoints, changes.hp, false);
					AddStat(stats, StatType.AttackRating, changes.attackRating, false);
					AddStat(stats, StatType.Armor, changes.armor, false);
					AddStat(stats, StatType.Resistance, changes.resistance, false);
					AddStat(stats, StatType.MinAttackPower, changes.minA, false);
					AddStat(stats, StatType.MaxAttackPower, changes.maxA, false);
					AddStat(stats, StatType.MovementRange, changes.move, false);
					AddStat(stats, StatType.AttackRange, changes.range, false);
					// Chance-like changes are passed with the percentage flag set, unlike the flat
					// changes above.
					AddStat(stats, StatType.CriticalChance, changes.criticalChance, true);
					AddStat(stats, StatType.CriticalBonus, changes.criticalBonus, false);
					AddStat(stats, StatType.Decimate, changes.decimate, true);
					AddStat(stats, StatType.LightningJumpChance, changes.lighthningJumpChance, true);
				}
				// Checked even when the stats block is null, so a card that only raises stack size
				// still lists one row.
				AddStat(stats, StatType.Stacksize, _config.details.stackSizeIncrease, false);
				return stats;
			}
		}

		private void AddStat(List<IStatPresenter> stats, StatType type, double value, bool isPercentage)
		{
			if (value != 0)
			{
				// Narrowed from double to float for the source's GetStat.
				stats.Add(_source.GetStat(type, (float)value, isPercentage));
			}
		}

		public IAbilityPresenter UnlockedAbility
		{
			get { return string.IsNullOrEmpty(_config.details.abilityId) ? null : _source.GetAbility(_config.details.abilityId); }
		}

		private RegimentUpgradeType UpgradeType { get { return _config.upgradeType.StringToRegimentUpgradeType(); } }

		public UpgradeSubcategory UpgradeSubcategory
		{
			get
			{
				// Only Ability and GenericStack have their own subcategory; every other card type
				// falls under Stats.
				switch (UpgradeType)
				{
					case RegimentUpgradeType.Ability:
						return UpgradeSubcategory.Ability;
					case RegimentUpgradeType.GenericStack:
						return UpgradeSubcategory.Bonus;
					default:
						return UpgradeSubcategory.Stats;
				}
			}
		}

		public string BonusDescription
		{
			get
			{
				// The stack size increase is the format argument for the type's bonus text.
				return LocalizationManager.GetLocalizedStringWithFormat(NamingConventions.Localization.RegimentUpgradeBonusDescription(UpgradeType),
					_config.details.stackSizeIncrease);
			}
		}

		public IEnumerable<ICostPresenter> UseCosts { get { return Costs(_config.cost); } }

		public IEnumerable<ICostPresenter> SellRewards { get { return Costs(_config.revenue); } }

		/// <summary>
		/// At most one entry: an empty list when the config has no cost, otherwise its single
		/// resource and amount.
		/// </summary>
		private List<ICostPresenter> Costs(ParsedShopConfigCost cost)
		{
			var costs = new List<ICostPresenter>();
			if (cost != null)
			{
				costs.Add(_source.GetCost(cost.resource, cost.amount));
			}
			return costs;
		}

		/// <summary>
		/// Both checks and MissingResources derive from UseCosts; the flag passed to CanAfford is
		/// the only difference between the two checks.
		/// </summary>
		public bool Affordable { get { return _source.CanAfford(UseCosts, false); } }

		public bool AffordableWithHC { get { return _source.CanAfford(UseCosts, true); } }

		public IEnumerable<ICostPresenter> MissingResources { get { return _source.MissingResources(UseCosts).ToList(); } }

		// Nothing in the user state or the configuration marks a card as newly received.
		public bool IsNew { get { return false; } }
	}
}
