/*
 * Carries the thick skin bonus factor and count from JSON into IThickSkinDefinition, with the
 * ability type fixed to ThickSkin.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
    public class ParsedThickSkinDefinition : IThickSkinDefinition
    {
        /// <summary>
        /// Read as DamageBonus; the evasion, rush and master of plains definitions use the same
        /// field name, though each class holds its own copy.
        /// </summary>
        public double BonusDamageFactor;

        /// <summary>
        /// Defaults to 1.
        /// </summary>
        public int count = 1;
        #region IThickSkinDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.ThickSkin;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double DamageBonus {
            get {
                return this.BonusDamageFactor;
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
