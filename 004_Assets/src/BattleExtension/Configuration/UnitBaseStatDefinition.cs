/*
 * A plain, settable implementation of IUnitStats in which each stat is its own auto-property. Its
 * constructors either leave everything at defaults, copy from another IUnitStats, take every value
 * by position, or take only abilities. Whenever abilities are supplied, they are cloned through
 * AbilitiesDefinition's copy constructor rather than shared, so changing this object's abilities
 * does not touch the caller's.
 */
using System;
using BattleLogic.Units;

namespace BattleExtension.Configuration{

	public class UnitStats : IUnitStats{

		/// <summary>
		/// Leaves all stats at 0, MovementType at its default enum value and Abilities null.
		/// </summary>
		public UnitStats(){
			
		}

        /// <summary>
        /// stats must be non-null. Abilities stays null when the source has none, and otherwise
        /// becomes a per-slot copy.
        /// </summary>
        public UnitStats(IUnitStats stats){
            Movement = stats.Movement;
            Range = stats.Range;
            StackSize = stats.StackSize;
            Attack = stats.Attack;
            HP = stats.HP;
            DamageMin = stats.DamageMin;
            DamageMax = stats.DamageMax;
            Defense = stats.Defense;
            Resist = stats.Resist;
            DecimateBonus = stats.DecimateBonus;
            CriticalHitChance = stats.CriticalHitChance;
            CriticalHitBonusDamage = stats.CriticalHitBonusDamage;
            LightningHitBonusDamageMin = stats.LightningHitBonusDamageMin;
            LightningHitBonusDamageMax = stats.LightningHitBonusDamageMax;
            LightningJumpChance = stats.LightningJumpChance;
            MovementType = stats.MovementType;
            if (stats.Abilities != null) {
                Abilities = new AbilitiesDefinition (stats.Abilities);
            }
        }

		/// <summary>
		/// The argument order puts dmgmin before dmgmax and critbonus before critchance, so
		/// swapping neighbouring ints is not caught by the compiler. A null abilities leaves
		/// Abilities null, and movementType defaults to Walking when omitted.
		/// </summary>
		public UnitStats( int movement, int range, int stacksize, int attack, int hp, int dmgmin, int dmgmax, int defense, int resist, int critbonus, double critchance, double decimate_bonus, int lightning_hit_bonus_damage_min, int lightning_hit_bonus_damage_max, double lightning_jump_chance, IAbilitiesDefinition abilities, MovementType movementType = MovementType.Walking ){
			Movement = movement;
			Range = range;
			StackSize = stacksize;
			Attack = attack;
            HP = hp;
            DamageMax = dmgmax;
            DamageMin = dmgmin;
            Defense = defense;
            Resist = resist;
            CriticalHitBonusDamage = critbonus;
            CriticalHitChance = critchance;
            DecimateBonus = decimate_bonus;
            LightningHitBonusDamageMin = lightning_hit_bonus_damage_min;
            LightningHitBonusDamageMax = lightning_hit_bonus_damage_max;
            LightningJumpChance = lightning_jump_chance;
            if(abilities != null){
                Abilities = new AbilitiesDefinition(abilities);
            }
            MovementType = movementType;
		}

        /// <summary>
        /// abilities must be non-null, because AbilitiesDefinition's copy constructor reads its
        /// slots without a check; every stat stays 0 and MovementType stays at its default.
        /// </summary>
        public UnitStats(IAbilitiesDefinition abilities){
            Abilities = new AbilitiesDefinition(abilities);
        }

		public int Movement{ get; set; }

		public int Range{ get; set; }

		public int StackSize{ get; set; }

		public int Attack{ get; set; }

		public int HP{ get; set; }

		public int DamageMin{ get; set; }

		public int DamageMax{ get; set; }

		public int Defense{ get; set; }

		public int Resist{ get; set; }

		public double DecimateBonus{ get; set; }

		public int CriticalHitBonusDamage{ get; set; }

		public double CriticalHitChance{ get; set; }

        public int LightningHitBonusDamageMin { get; set; }

        public int LightningHitBonusDamageMax { get; set; }

        public double LightningJumpChance { get; set; }

        public IAbilitiesDefinition Abilities { get; set; }

        public MovementType MovementType { get; set; }
	}
}
