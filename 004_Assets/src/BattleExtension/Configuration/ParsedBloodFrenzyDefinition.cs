/*
 * Carries blood frenzy settings read from JSON into public fields and exposes them under the names
 * IBloodFrenzyDefinition expects. The properties are skipped by the JSON reader and writer, so
 * data keys follow the field names.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;





    [Serializable]
	public class ParsedBloodFrenzyDefinition : IBloodFrenzyDefinition
	{
        /// <summary>
        /// Read through ActivateIfBelowHP; the JSON key is this field name, not the property name.
        /// </summary>
        public double ActivateAfterBelowHP;
        public double AttackMultiplier;
		/// <summary>
		/// Defaults to 1 when no value is supplied.
		/// </summary>
		public int count = 1;
		#region IBloodFrenzyDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.BloodFrenzy;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double ActivateIfBelowHP {
            get {
                return ActivateAfterBelowHP;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double DamageBonus {
            get {
                return AttackMultiplier;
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
