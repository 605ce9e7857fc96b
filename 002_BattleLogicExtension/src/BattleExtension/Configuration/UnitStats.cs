/*
 * Plain mutable holder for a unit's battle stats, used where stats are copied and then edited
 * field by field, as the factories do with StackSize and Abilities. Constructors cover an empty
 * set, a copy of any IUnitStats, an abilities-only set with all numbers zero, and a full
 * positional set.
 */
using System;
using System.Collections.Generic;
using BattleExtension;

namespace BattleExtension.Configuration
{
	using Enumerations;
	
	public class UnitStats : IUnitStats
	{
		/// <summary>
		/// Numbers stay zero and Abilities stays null here.
		/// </summary>
		public UnitStats()
		{
		}

		public UnitStats(IUnitStats stats)
		{
			this.Movement = stats.Movement;
			this.Range = stats.Range;
			this.StackSize = stats.StackSize;
			this.Attack = stats.Attack;
			this.HP = stats.HP;
			this.DamageMin = stats.DamageMin;
			this.DamageMax = stats.DamageMax;
			this.Defense = stats.Defense;
			this.Resist = stats.Resist;
			this.DecimateBonus = stats.DecimateBonus;
			this.CriticalHitChance = stats.CriticalHitChance;
			this.CriticalHitBonusDamage = stats.CriticalHitBonusDamage;
			// Copies the reference to the ability collection, not its contents; callers that need
			// a separate list assign a new one afterwards.
			this.Abilities = stats.Abilities;
		}
		
		public UnitStats(IEnumerable<AbilityTypes> abilities)
		{
			Abilities = abilities;
		}
		
		/// <summary>
		/// Argument order is min damage before max, then crit bonus, crit chance and decimate
		/// bonus; swapping two arguments of the same type still compiles.
		/// </summary>
		public UnitStats (int movement, int range, int stacksize, 
			int attack, int hp, int dmgmin, int dmgmax, int defense, int resist, int critbonus,
			double critchance, double decimate_bonus, IEnumerable<AbilityTypes> abilities)
		{
			this.Movement = movement;
			this.Range = range;
			this.StackSize = stacksize;
			this.Attack = attack;
			this.HP = hp;
			this.DamageMax = dmgmax;
			this.DamageMin = dmgmin;
			this.Defense = defense;
			this.Resist = resist;
			this.CriticalHitBonusDamage = critbonus;
			this.CriticalHitChance = critchance;
			this.DecimateBonus = decimate_bonus;
			this.Abilities = abilities;
		}

		public int Movement {
			get;
			set;
		}
		
		public int Range {
			get;
			set;
		}
		
		public int StackSize {
			get;
			set;
		}
		
		public int Attack {
			get;
			set;
		}
		
		public int HP {
			get;
			set;
		}
		
		public int DamageMin {
			get;
			set;
		}
		
		public int DamageMax {
			get;
			set;
		}
		
		public int Defense {
			get;
			set;
		}
		
		public int Resist {
			get;
			set;
		}
		
		public double DecimateBonus {
			get;
			set;
		}
		
		public int CriticalHitBonusDamage {
			get;
			set;
		}
		
		public double CriticalHitChance {
			get;
			set;
		}
		
		public IEnumerable<AbilityTypes> Abilities {
			get;
			set;
		}
	}
}
