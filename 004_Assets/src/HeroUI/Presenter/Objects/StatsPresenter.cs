/*
 * Builds, once at construction, a table of stat rows keyed by StatType. The rows come from the
 * given unit stats plus the regiment presenter the source returns for the stateful regiment.
 * Numeric rows use StatPresenter, which rounds to int and scales chances to percent; the name,
 * rank, damage type and lightning damage rows carry their own text. The table is not updated
 * afterwards, so changed stats need a new StatsPresenter.
 */
using BattleExtension.Configuration;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A player's regiment's stats as the barracks, forge and drill sergeant show them: the regiment's own (name, rank,
	/// xp, damage type) and the given stats (its own, or as they would be with an item, an upgrade or a forging).
	/// </summary>
	public class StatsPresenter : IStatsPresenter
	{
		public StatsPresenter(IUnitStats stats, IPresenterSource source, StatefulRegiment statefulRegiment)
		{
			var regiment = source.GetRegiment(statefulRegiment);

			Stats = new NoAllocationTable<StatType, IStatPresenter>(true, true);
			Stats.Add(StatType.Name, new RegimentNameStatPresenter(StatType.Name, regiment));
			Stats.Add(StatType.Rank, new DualStringStatPresenter(StatType.Rank, LocalizationManager.GetLocalizedString(regiment.RankName), LocalizationManager.GetLocalizedString(regiment.ClassName)));
			Stats.Add(StatType.Stacksize, new StatPresenter(StatType.Stacksize, stats.StackSize));

			// The XP row is left out when the regiment reports no xp cap, as a regiment without xp
			// data does, so readers of the table cannot count on an XP key.
			if (regiment.MaxLevelXP > 0)
				Stats.Add(StatType.XP, new DualStatPresenter(StatType.XP, regiment.CurrentXP, regiment.MaxLevelXP));

			Stats.Add(StatType.MovementRange, new StatPresenter(StatType.MovementRange, stats.Movement));
			Stats.Add(StatType.AttackRange, new StatPresenter(StatType.AttackRange, stats.Range));
			Stats.Add(StatType.Hitpoints, new StatPresenter(StatType.Hitpoints, stats.HP));
			// The mean of min and max damage, rounded to int by StatPresenter, e.g. 3 and 6 show
			// as 4.
			Stats.Add(StatType.AverageAttackPower, new StatPresenter(StatType.AverageAttackPower, (stats.DamageMin + stats.DamageMax) / 2));
			// Flagged as percentage, so a fraction such as 0.25 is scaled to 25 and shown as
			// "25%".
			Stats.Add(StatType.Decimate, new StatPresenter(StatType.Decimate, stats.DecimateBonus, true));
			Stats.Add(StatType.CriticalChance, new StatPresenter(StatType.CriticalChance, stats.CriticalHitChance, true));
			Stats.Add(StatType.CriticalBonus, new StatPresenter(StatType.CriticalBonus, stats.CriticalHitBonusDamage));
			Stats.Add(StatType.DamageType, new DamageTypeStatPresenter(StatType.DamageType, regiment.DamageType));
			Stats.Add(StatType.AttackRating, new StatPresenter(StatType.AttackRating, stats.Attack));
			Stats.Add(StatType.Armor, new StatPresenter(StatType.Armor, stats.Defense));
			Stats.Add(StatType.Resistance, new StatPresenter(StatType.Resistance, stats.Resist));
			Stats.Add(StatType.LightningBonusMinMax, new StringStatPresenter(StatType.LightningBonusMinMax,
				string.Format("{0}-{1}", stats.LightningHitBonusDamageMin, stats.LightningHitBonusDamageMax),
				NamingConventions.Assets.StatsIcon(StatType.LightningBonusMinMax), stats.LightningHitBonusDamageMax));
			Stats.Add(StatType.LightningJumpChance, new StatPresenter(StatType.LightningJumpChance, stats.LightningJumpChance, true));
		}

		public NoAllocationTable<StatType, IStatPresenter> Stats { get; private set; }
	}
}
