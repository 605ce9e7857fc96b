/*
 * Holds weakness settings loaded from JSON: separate damage multipliers for the initial attack and
 * for other attacks, plus a buff duration. It exposes them through IWeaknessDefinition, with the
 * type fixed to Weakness.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
	public class ParsedWeaknessDefinition : IWeaknessDefinition
	{
        /// <summary>
        /// Fields end in Multiplier while the matching properties end in Factor; data files use the
        /// field names.
        /// </summary>
        public double InitialAttackDamageMultiplier;
        public double OtherAttacksDamageMultiplier;
        /// <summary>
        /// Turn count returned as BuffExpireTurns; 0 when the data omits it.
        /// </summary>
        public int    BuffExpireAfterTurns;
		/// <summary>
		/// Starts at 1 from its initializer.
		/// </summary>
		public int count = 1;
		#region IWeaknessDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.Weakness;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double InitialAttackDamageFactor {
            get {
                return this.InitialAttackDamageMultiplier;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double OtherAttacksDamageFactor {
            get {
                return this.OtherAttacksDamageMultiplier;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int BuffExpireTurns {
            get {
                return this.BuffExpireAfterTurns;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int Count {
            get {
                return count;
            }
        }
		#endregion
	}
}
