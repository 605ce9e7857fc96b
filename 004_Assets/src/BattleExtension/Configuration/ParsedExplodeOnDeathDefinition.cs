/*
 * Holds explode-on-death damage bounds read from JSON and returns them through
 * IExplodeOnDeathDefinition as DamageMin and DamageMax, with the ability type fixed to
 * ExplodeOnDeath.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
	public class ParsedExplodeOnDeathDefinition : IExplodeOnDeathDefinition
	{

        /// <summary>
        /// The pair is passed through as loaded; nothing here checks that MinDamage does not exceed
        /// MaxDamage.
        /// </summary>
        public int MinDamage;
        public int MaxDamage;
    
		/// <summary>
		/// Initialized to 1 when the data omits it.
		/// </summary>
		public int count = 1;
		
	  
		#region IExplodeOnDeathDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int DamageMin {
            get {
                return MinDamage;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int DamageMax {
            get {
                return MaxDamage;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return Enumerations.AbilityTypes.ExplodeOnDeath;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int Count {
            get {
                return this.count;
            }
        }
		#endregion
	}
}
