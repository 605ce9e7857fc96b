/*
 * Exposes the devour ability's single JSON-loaded attack multiplier and count through
 * IDevourDefinition, with the type fixed to Devour.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
	public class ParsedDevourDefinition : IDevourDefinition
	{
        /// <summary>
        /// Surfaces as Multiplier; the getter returns it unchanged with no scaling or range check.
        /// </summary>
        public double AttackMultiplier;
		/// <summary>
		/// Starts at 1 unless data sets it.
		/// </summary>
		public int count = 1;
		#region IDevourDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.Devour;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double Multiplier {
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
