/*
 * Holds lightning attack settings loaded from JSON, a starting chance and a falloff flag. It
 * exposes them through ILightningAttackDefinition as IgnitionChance and DamageFalloff, with the
 * type fixed to LightningAttack.
 */
namespace BattleExtension.Configuration {

    using Alsanor.LitJSON;

    using System;




    [Serializable]

    public class ParsedLightningAttackDefinition : ILightningAttackDefinition {

        /// <summary>
        /// Read as IgnitionChance; the value is passed through with no clamping.
        /// </summary>
        public double StartChance;

        /// <summary>
        /// False unless the data sets it, since a bool field starts false.
        /// </summary>
        public bool HasDamageFalloff;

        public int count = 1;

        #region ILightningAttackDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.LightningAttack;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double IgnitionChance {
            get {
                return StartChance;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public bool DamageFalloff {
            get {
                return HasDamageFalloff;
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
