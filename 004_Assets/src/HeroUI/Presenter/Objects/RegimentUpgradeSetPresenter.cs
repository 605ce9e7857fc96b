/*
 * Wraps one stateful training set and turns its card ids into presenters on demand: each read of
 * Upgrades or CompletionBonus builds fresh presenters through the presenter source. The
 * availability checks run over those fresh presenters. Nothing is cached, so every property
 * reflects the set's current state.
 */
using System.Collections.Generic;
using System.Linq;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// One of a regiment's training card sets: its cards, the bonus for completing it, and what can be done with it
	/// (a card applied, the bonus claimed once every card is in).
	/// </summary>
	public class RegimentUpgradeSetPresenter : IRegimentUpgradeSetPresenter
	{
		private readonly StatefulRegimentUpgradeSet _set;
		private readonly IPresenterSource _source;

		public RegimentUpgradeSetPresenter(StatefulRegimentUpgradeSet set, StatefulRegiment regiment, IPresenterSource source)
		{
			_set = set;
			_source = source;
		}

		public string Id { get { return _set.Id; } }

		public UpgradeSetState State { get { return _set.State; } }

		public string StateIconName { get { return NamingConventions.Assets.UpgradeSetStateIconName(State); } }

		public string Name { get { return LocalizationManager.GetLocalizedString(NamingConventions.Localization.UpgradeSetName(Id)); } }

		public int RequiredLevel { get { return _set.RequiredLevel; } }

		public string LocalizedRequiredLevelText
		{
			get { return NamingConventions.Localization.LocalizedRegimentRankAsNumber(RequiredLevel); }
		}

		public List<IUpgradePresenter> CompletionBonus
		{
			get { return _set.CompletionBonus.Select(id => _source.GetUpgrade(id)).ToList(); }
		}

		public List<IRegimentUpgradeSetItemPresenter> Upgrades
		{
			// Builds new item presenters on every read; HasAvailableUpgrades and
			// HasAvailableUpgradesFromAmount rebuild them each time too.
			get { return _set.Upgrades.Select(item => (IRegimentUpgradeSetItemPresenter)new RegimentUpgradeSetItemPresenter(item, _source)).ToList(); }
		}

		public bool HasAvailableUpgrades { get { return Upgrades.Any(upgrade => upgrade.CanBeApplied); } }

		public bool HasAvailableUpgradesFromAmount(int amount)
		{
			return Upgrades.Any(upgrade => upgrade.CanBeAppliedWithAmount(amount));
		}

		/// <summary>
		/// Reads the raw item states directly, without building presenters.
		/// </summary>
		public bool HasUpgradeRunning { get { return _set.Upgrades.Any(item => item.State == UpgradeSetItemState.Running); } }

		public bool IsClaimable
		{
			// All is true for an empty card list, so an open set with no cards counts as
			// claimable.
			get { return State == UpgradeSetState.Open && _set.Upgrades.All(item => item.State == UpgradeSetItemState.Finished); }
		}

		public int SortId { get { return _set.SortId; } }
	}
}
