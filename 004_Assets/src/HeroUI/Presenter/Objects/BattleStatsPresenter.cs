/*
 * Builds, once in its constructor, the table of stat rows a battle regiment panel shows, mixing
 * values from the unit's battle definition, its live damage-system stats and the regiment
 * presenter. Rows are added in a fixed order and the table is only assigned here, so later changes
 * to the unit show only in a newly built presenter.
 */
using System;
using BattleView.UIStateMachine;
using UnityEngine;

namespace HeroUI.Presenter.Objects
{
	public class BattleStatsPresenter : IStatsPresenter
	{
		public BattleStatsPresenter(IUnit unit, IRegimentPresenter regiment)
		{
			// Midpoint of the damage range; if DamageMin and DamageMax are integers the division
			// truncates, so 3 and 6 give 4.
			var averageAttackPower = ( unit.Definition.BattleDefinition.DamageMin + unit.Definition.BattleDefinition.DamageMax ) / 2;

			Stats = new NoAllocationTable<StatType, IStatPresenter>(true, true);
			Stats.Add(StatType.Name, new RegimentNameStatPresenter(StatType.Name, regiment));
			// The rank name is localized here, while the class name is added as the regiment gives
			// it.
			Stats.Add(StatType.Rank, new DualStringStatPresenter(StatType.Rank, LocalizationManager.GetLocalizedString(regiment.RankName), regiment.ClassName));
			Stats.Add(StatType.Stacksize, new StatPresenter(StatType.Stacksize, regiment.CurrentStackSize));

			// The XP row is skipped when the regiment reports a maximum XP of zero or less.
			if (regiment.MaxLevelXP > 0)
				Stats.Add(StatType.XP, new DualStatPresenter(StatType.XP, regiment.CurrentXP, regiment.MaxLevelXP));

			Stats.Add(StatType.MovementRange, new StatPresenter(StatType.MovementRange, unit.Definition.BattleDefinition.Movement));
			Stats.Add(StatType.AttackRange, new StatPresenter(StatType.AttackRange, unit.Definition.BattleDefinition.Range));
			Stats.Add(StatType.Hitpoints, new StatPresenter(StatType.Hitpoints, unit.Definition.BattleDefinition.HP));
			Stats.Add(StatType.AverageAttackPower, new StatPresenter(StatType.AverageAttackPower, averageAttackPower));
			Stats.Add(StatType.Decimate, new StatPresenter(StatType.Decimate, unit.Base.DamageSystem.UnitStats.DecimateBonus, true));
			Stats.Add(StatType.CriticalChance, new StatPresenter(StatType.CriticalChance, unit.Base.DamageSystem.UnitStats.CriticalHitChance, true));
			Stats.Add(StatType.CriticalBonus, new StatPresenter(StatType.CriticalBonus, unit.Base.DamageSystem.UnitStats.CriticalHitBonusDamage));
			Stats.Add(StatType.DamageType, new DamageTypeStatPresenter(StatType.DamageType, regiment.DamageType));
			Stats.Add(StatType.AttackRating, new StatPresenter(StatType.AttackRating, unit.Base.DamageSystem.UnitStats.Attack));
			Stats.Add(StatType.Armor,new StatPresenter(StatType.Armor,unit.Base.DamageSystem.UnitStats.Defense));
			Stats.Add(StatType.Resistance,new StatPresenter(StatType.Resistance,unit.Base.DamageSystem.UnitStats.Resist));
			// The text shows the bonus range as "min-max", so 2 and 5 give "2-5"; the maximum is
			// also passed separately next to the icon name.
			Stats.Add(StatType.LightningBonusMinMax, new StringStatPresenter(
				StatType.LightningBonusMinMax,
				string.Format(
					"{0}-{1}",
					unit.Base.DamageSystem.UnitStats.LightningHitBonusDamageMin,
					unit.Base.DamageSystem.UnitStats.LightningHitBonusDamageMax),
					NamingConventions.Assets.StatsIcon(StatType.LightningBonusMinMax),
					unit.Base.DamageSystem.UnitStats.LightningHitBonusDamageMax)
			);
			Stats.Add(StatType.LightningJumpChance, new StatPresenter(StatType.LightningJumpChance, unit.Base.DamageSystem.UnitStats.LightningJumpChance, true));

		}

		public NoAllocationTable<StatType, IStatPresenter> Stats { get; private set; }
	}
}
