/*
 * Exposes the magical aura reduction factor and count from JSON through IMagicalAuraDefinition,
 * with the ability type fixed to MagicalAura.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;





    [Serializable]

    public class ParsedMagicalAuraDefinition : IMagicalAuraDefinition {

        /// <summary>
        /// JSON key for DamageReductionFactor; the getter returns it as stored.
        /// </summary>
        public double ReductionFactor;
        /// <summary>
        /// Defaults to 1.
        /// </summary>
        public int count = 1;
		#region IMagicalAuraDefinition implementation


        /// <summary>
        /// Constant, so it is excluded from JSON in both directions.
        /// </summary>
        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.MagicalAura;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double DamageReductionFactor {
            get {
                return ReductionFactor;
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
