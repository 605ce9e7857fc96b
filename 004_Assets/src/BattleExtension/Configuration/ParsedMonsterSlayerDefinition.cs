/*
 * Holds monster slayer values parsed from JSON, a bonus multiplier and a stack ratio, and exposes
 * them as Multiplier and StackThreshold through IMonsterSlayerDefinition.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
	public class ParsedMonsterSlayerDefinition : IMonsterSlayerDefinition
	{
        /// <summary>
        /// Returned unchanged as Multiplier.
        /// </summary>
        public double BonusMultiplier;

        /// <summary>
        /// A double returned as StackThreshold; this class makes no comparison itself and only
        /// passes the ratio on.
        /// </summary>
        public double StackRatio;
		/// <summary>
		/// Starts at 1 unless data sets it.
		/// </summary>
		public int count = 1;
		#region IMonsterSlayerDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.MonsterSlayer;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double Multiplier {
            get {
                return BonusMultiplier;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double StackThreshold {
            get {
                return StackRatio;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int Count {
            get {
                return this.count;
            }
        }
		#endregion
	}
}
