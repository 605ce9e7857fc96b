/*
 * Carries the master of plains bonus factor and count from JSON into IMasterOfPlainsDefinition,
 * fixing the ability type to MasterOfPlains.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;


    [Serializable]
	public class ParsedMasterOfPlainsDefinition : IMasterOfPlainsDefinition
	{
        /// <summary>
        /// Read back as MultiplierBonus; data files must use this field name as the key.
        /// </summary>
        public double BonusDamageFactor;

		/// <summary>
		/// Initialized to 1 when no value is loaded.
		/// </summary>
		public int count = 1;
		#region IMasterOfPlainsDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.MasterOfPlains;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double MultiplierBonus {
            get {
                return BonusDamageFactor;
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
