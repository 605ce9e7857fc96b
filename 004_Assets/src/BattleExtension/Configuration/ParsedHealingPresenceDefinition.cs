/*
 * Carries the healing presence heal factor and count from JSON into IHealingPresenceDefinition,
 * fixing the ability type to HealingPresence.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
	public class ParsedHealingPresenceDefinition : IHealingPresenceDefinition
	{
        /// <summary>
        /// Returned unchanged as HealPercentage; this getter does no conversion between a fraction
        /// and a percent.
        /// </summary>
        public double HealFactor;
		/// <summary>
		/// Starts at 1 unless data supplies another value.
		/// </summary>
		public int count = 1;
		#region IHealingPresenceDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.HealingPresence;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double HealPercentage {
            get {
                return HealFactor;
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
