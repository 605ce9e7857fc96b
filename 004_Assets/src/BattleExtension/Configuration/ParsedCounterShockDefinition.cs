/*
 * Extends the evasion definition with a per-turn counter limit, inheriting its damage bonus and
 * count fields while reporting its own ability type.
 */
namespace BattleExtension.Configuration {

    using Alsanor.LitJSON;

    using System;



    [Serializable]

    public class ParsedCounterShockDefinition : ParsedEvasionDefinition, ICounterShockDefinition {


        public int NumCountersPerTurn;

        #region IEvasionDefinition implementation


        /// <summary>
        /// Overrides the virtual Type of ParsedEvasionDefinition, so code holding the base type
        /// still sees CounterShock.
        /// </summary>
        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public override BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.CounterShock;
            }
        }

        #endregion

        #region ICounterShockDefinition implementation

        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int CountersPerTurn {
            get {
                return NumCountersPerTurn;
            }
        }

        #endregion
    }
}
