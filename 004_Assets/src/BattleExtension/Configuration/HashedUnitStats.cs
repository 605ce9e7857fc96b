/*
 * Implements IUnitStats on top of a dictionary keyed by NewAffectedStats, so setStat and getStat
 * can read or write any stat by its enum key while the typed properties read the same entries. The
 * parameterless constructor seeds enum values 0 to 18 with 0 and gives the stats an empty ability
 * set. The copy constructor runs it first, then overwrites the 15 typed stats, the abilities and
 * the movement type from the source.
 */
using System;
using BattleLogic.Units;
using System.Collections.Generic;

namespace BattleExtension.Configuration{

	public class HashedUnitStats : IUnitStats{

        /// <summary>
        /// This dictionary is the only store for stats; integer stats are held here as doubles and
        /// cast when read.
        /// </summary>
        private Dictionary<NewAffectedStats, double> hash;

        /// <summary>
        /// Because this() runs first, any key not copied below keeps 0. Abilities also stays an
        /// empty AbilitiesDefinition when the source has none, whereas UnitStats leaves it null in
        /// that case.
        /// </summary>
        public HashedUnitStats (IUnitStats copyFrom) : this() {
            setStat (NewAffectedStats.Movement, copyFrom.Movement);
            setStat (NewAffectedStats.Range, copyFrom.Range);
            setStat (NewAffectedStats.StackSize, copyFrom.StackSize);
            setStat (NewAffectedStats.Attack, copyFrom.Attack);
            setStat (NewAffectedStats.HP, copyFrom.HP);
            setStat (NewAffectedStats.DamageMin, copyFrom.DamageMin);
            setStat (NewAffectedStats.DamageMax, copyFrom.DamageMax);
            setStat (NewAffectedStats.Defense, copyFrom.Defense);
            setStat (NewAffectedStats.Resist, copyFrom.Resist);
            setStat (NewAffectedStats.CriticalHitBonusDamage, copyFrom.CriticalHitBonusDamage);
            setStat (NewAffectedStats.CriticalHitChance, copyFrom.CriticalHitChance);
            setStat (NewAffectedStats.DecimateBonus, copyFrom.DecimateBonus);
            setStat (NewAffectedStats.LightningBonusMax, copyFrom.LightningHitBonusDamageMax);
            setStat (NewAffectedStats.LightningBonusMin, copyFrom.LightningHitBonusDamageMin);
            setStat (NewAffectedStats.LightningJumpChance, copyFrom.LightningJumpChance);
            if(copyFrom.Abilities != null){
                Abilities = new AbilitiesDefinition(copyFrom.Abilities);
            }
            MovementType = copyFrom.MovementType;
        }

        public HashedUnitStats(){
            hash = new Dictionary<NewAffectedStats, double>();
            Abilities = new AbilitiesDefinition();
            // Seeds keys for enum values 0 to 18 so that getStat and the properties find an entry
            // for each of them; any other key exists only once setStat adds it.
            for (int i = 0; i < 19; i++) {
                setStat ((NewAffectedStats)i, 0);
            }
        }

		/// <summary>
		/// Integer properties cast the stored double, which truncates toward zero: a stored 4.9
		/// reads as 4 and -1.5 reads as -1.
		/// </summary>
		public int Movement{ get{return (int)hash[NewAffectedStats.Movement];} }

		public int Range{ get{return (int)hash[NewAffectedStats.Range];} }

		public int StackSize{ get{return (int)hash[NewAffectedStats.StackSize];} }

		public int Attack{ get{return (int)hash[NewAffectedStats.Attack];} }

		public int HP{ get{return (int)hash[NewAffectedStats.HP];} }

		public int DamageMin{ get{return (int)hash[NewAffectedStats.DamageMin];} }

		public int DamageMax{ get{return (int)hash[NewAffectedStats.DamageMax];} }

		public int Defense{ get{return (int)hash[NewAffectedStats.Defense];} }

		public int Resist{ get{return (int)hash[NewAffectedStats.Resist];} }

		public int CriticalHitBonusDamage{ get{return (int)hash[NewAffectedStats.CriticalHitBonusDamage];} }

		/// <summary>
		/// Chance and bonus values are returned exactly as stored, without truncation.
		/// </summary>
		public double CriticalHitChance{ get{return  hash[NewAffectedStats.CriticalHitChance];} }

		public double DecimateBonus{ get{return hash[NewAffectedStats.DecimateBonus];} }

        public int LightningHitBonusDamageMin { get{return (int)hash[NewAffectedStats.LightningBonusMin];} }

        public int LightningHitBonusDamageMax { get{return (int)hash[NewAffectedStats.LightningBonusMax];} }

        public double LightningJumpChance { get{return hash[NewAffectedStats.LightningJumpChance];} }

        public IAbilitiesDefinition Abilities { get; set; }

        public MovementType MovementType { get; set; }

        public override string ToString ()
        {
            // Shows only the first twelve stats; the lightning values, abilities and movement type
            // are not included.
            return string.Format ("[HashedUnitStats: Move={0}, Range={1}, StackSize={2}, Attack={3}, HP={4}, DMin={5}, DMax={6}, Def={7}, Res={8}, CBonus={9}, CChance={10}, DBonus={11}]", Movement, Range, StackSize, Attack, HP, DamageMin, DamageMax, Defense, Resist, CriticalHitBonusDamage, CriticalHitChance, DecimateBonus);
        }

        /// <summary>
        /// Overwrites an existing entry or adds a new one, with no clamping or rounding, so a
        /// fractional value given for an integer stat is truncated only when read through its
        /// property.
        /// </summary>
        public void setStat( NewAffectedStats stat, double value ){
            hash[stat] = value;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a key that neither the constructor nor setStat has
        /// stored.
        /// </summary>
        public double getStat( NewAffectedStats stat ){
            return hash[stat];
        }

        /// <summary>
        /// Returns a new list, so callers can call setStat while iterating over it.
        /// </summary>
        public List<NewAffectedStats> GetStatsKeys(){
            return new List<NewAffectedStats>(hash.Keys);
        }
	}
}
