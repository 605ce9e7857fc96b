/*
 * Holds rush settings read from JSON, a damage bonus factor and a movement bonus. It returns them
 * through IRushDefinition as DamageBonus and MovementBonus, with the type fixed to Rush.
 */
namespace BattleExtension.Configuration {

    using Alsanor.LitJSON;

    using System;




    [Serializable]

    public class ParsedRushDefinition : IRushDefinition {

        /// <summary>
        /// A double, while the movement bonus below is an int holding whole units.
        /// </summary>
        public double BonusDamageFactor;

        public int MovementIncreasedBonus;

        /// <summary>
        /// Starts at 1 from its initializer.
        /// </summary>
        public int count = 1;

        #region IRushDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double DamageBonus {
            get {
                return BonusDamageFactor;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int MovementBonus {
            get {
                return MovementIncreasedBonus;
            }
        }


        /// <summary>
        /// Constant and excluded from JSON.
        /// </summary>
        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.Rush;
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
