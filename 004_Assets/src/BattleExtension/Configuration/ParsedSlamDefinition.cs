/*
 * Exposes slam settings from JSON, an attack multiplier and a target range, through
 * ISlamDefinition as DamageFactor and RangeAroundTarget, with the ability type fixed to Slam.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
	public class ParsedSlamDefinition : ISlamDefinition
	{
        /// <summary>
        /// The field and property names differ: data files set AttackMultiplier, while callers read
        /// DamageFactor.
        /// </summary>
        public double AttackMultiplier;
        /// <summary>
        /// An int range returned as RangeAroundTarget; 0 if the data omits it.
        /// </summary>
        public int    TargetRange;
		public int count = 1;
		#region ISlamDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.Slam;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double DamageFactor {
            get {
                return AttackMultiplier;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int RangeAroundTarget {
            get {
                return TargetRange;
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
