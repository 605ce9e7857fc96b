/*
 * Exposes the furious whirlwind damage factor and count parsed from JSON through
 * IFuriousWhirlwindDefinition, fixing the ability type to FuriousWhirlwind.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
	public class ParsedFuriousWhirlwindDefinition : IFuriousWhirlwindDefinition
	{
        /// <summary>
        /// Loaded under this field name and read back as DamageMultiplier without change.
        /// </summary>
        public double DamageFactor;
		/// <summary>
		/// Defaults to 1 from its initializer.
		/// </summary>
		public int count = 1;
		#region IFuriousWhirlwindDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double DamageMultiplier {
            get {
                return DamageFactor;
            }
        }


        /// <summary>
        /// Constant, so it needs no JSON value and is excluded from JSON.
        /// </summary>
        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.FuriousWhirlwind;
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
