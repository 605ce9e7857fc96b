/*
 * Supplies a physical-attack ability definition from JSON data, exposing the parsed count field
 * through the IAbilityDefinition properties.
 */
namespace BattleExtension.Configuration {

    using Alsanor.LitJSON;

    using System;




    [Serializable]
    public class ParsedAbilityDefinition : IAbilityDefinition {

        /// <summary>
        /// Starts at 1 from its initializer, so a definition loaded without a count value reports
        /// Count as 1.
        /// </summary>
        public int count = 1;

        #region IAbilityDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.PhysicalAttack;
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
