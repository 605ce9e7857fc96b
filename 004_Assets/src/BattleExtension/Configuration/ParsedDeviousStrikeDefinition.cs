/*
 * Wraps devious strike values parsed from JSON: two chance override factors and a minimum HP loss,
 * plus the shared count. Each value is returned unchanged by an interface getter that the JSON
 * layer is marked to skip.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
    public class ParsedDeviousStrikeDefinition : IDeviousStrikeDefinition
    {
        /// <summary>
        /// Read by CritChanceOverwriteFactor; the property name differs, so data files must use
        /// CritOverwriteFactor as the key.
        /// </summary>
        public double CritOverwriteFactor;

        public double LightningOverwriteFactor;

        /// <summary>
        /// An int, unlike the two double factors above, so fractional values cannot be held here.
        /// </summary>
        public int MinimumHPLost;

        /// <summary>
        /// Defaults to 1 from its initializer.
        /// </summary>
        public int count = 1;
        #region IDeviousStrikeDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.DeviousStrike;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double CritChanceOverwriteFactor {
            get {
                return this.CritOverwriteFactor;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double LightningJumpChanceOverwriteFactor {
            get {
                return this.LightningOverwriteFactor;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int MinHPLost {
            get {
                return this.MinimumHPLost;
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
