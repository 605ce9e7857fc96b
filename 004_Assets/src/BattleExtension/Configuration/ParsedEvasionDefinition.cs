/*
 * Serves as the evasion definition and as the base for the counter shock and protected flanks
 * definitions, which reuse its bonus and count fields.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;



    [Serializable]
	public class ParsedEvasionDefinition : IEvasionDefinition
	{
        public double BonusDamageFactor;
		public int count = 1;

		#region IEvasionDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double DamageBonus {
            get {
                return BonusDamageFactor;
            }
        }


        /// <summary>
        /// Virtual so subclasses can report their own ability type while sharing the fields here.
        /// </summary>
        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public virtual BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return Enumerations.AbilityTypes.Evasion;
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
