/*
 * Maps crippling shot values parsed from JSON fields onto ICripplingShotDefinition, with the
 * ability type fixed to CripplingShot and every property kept out of JSON.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
	public class ParsedCripplingShotDefinition : ICripplingShotDefinition
	{
        /// <summary>
        /// Exposed as BaseDamageMultiplier; JSON data must use this field name as the key.
        /// </summary>
        public double BaseDamageFactor;
        /// <summary>
        /// A turn count, exposed as BuffExpireTurns.
        /// </summary>
        public int    BuffExpireTurnCount;

		/// <summary>
		/// Starts at 1, which Count reports when no value is loaded.
		/// </summary>
		public int count = 1;
		
		#region ICripplingShotDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double BaseDamageMultiplier {
            get {
                return BaseDamageFactor;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int BuffExpireTurns {
            get {
                return BuffExpireTurnCount;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public Enumerations.AbilityTypes Type {
            get {
                return Enumerations.AbilityTypes.CripplingShot;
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
