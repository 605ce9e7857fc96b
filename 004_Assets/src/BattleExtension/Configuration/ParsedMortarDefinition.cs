/*
 * Wraps mortar settings loaded from JSON: hit counts and damage factors for close and far hits,
 * plus a reload time. Each IMortarDefinition getter returns one field unchanged and is kept out of
 * JSON, so data keys follow field names such as NumCloseHits and TurnsToReload.
 */
namespace BattleExtension.Configuration {

    using Alsanor.LitJSON;

    using System;




    [Serializable]

    public class ParsedMortarDefinition : IMortarDefinition {

        /// <summary>
        /// Close and far values come in matching pairs, a count here and a factor below, read
        /// through CloseHits/FarHits and CloseFactor/FarFactor.
        /// </summary>
        public int NumCloseHits;

        public int NumFarHits;

        public double CloseHitFactor;

        public double FarHitFactor;

        /// <summary>
        /// Whole turns exposed as ReloadTurns; 0 if the data leaves it out.
        /// </summary>
        public int TurnsToReload;

        /// <summary>
        /// Defaults to 1.
        /// </summary>
        public int count = 1;

        #region IMortarDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int CloseHits {
            get {
                return NumCloseHits;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int FarHits {
            get {
                return NumFarHits;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double CloseFactor {
            get {
                return CloseHitFactor;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double FarFactor {
            get {
                return FarHitFactor;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int ReloadTurns {
            get {
                return TurnsToReload;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.Mortar;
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
