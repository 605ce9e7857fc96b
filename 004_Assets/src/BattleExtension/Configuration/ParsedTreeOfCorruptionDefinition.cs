/*
 * Holds tree of corruption settings loaded from JSON: a damage bonus, a tree lifetime, tree hit
 * points and a spawn range. It exposes them through ITreeOfCorruptionDefinition, with the type
 * fixed to TreeOfCorruption.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;





    [Serializable]
	public class ParsedTreeOfCorruptionDefinition : ITreeOfCorruptionDefinition
	{
        /// <summary>
        /// Data keys are these field names; DamageBonus is read through DamageMultiplier.
        /// </summary>
        public double DamageBonus;
        public int TreeExpire;
        public int TreeHitpoints;
        public int SpawnRange;
		/// <summary>
		/// Starts at 1.
		/// </summary>
		public int count = 1;

		#region ITreeOfCorruptionDefinition implementation


        /// <summary>
        /// These four getters carry no JsonIgnore attribute, unlike Type and Count below.
        /// </summary>
        public double DamageMultiplier {
            get {
                return DamageBonus;
            }
        }


        public int TreeExpireTurns {
            get {
                return TreeExpire;
            }
        }


        public int TreeHP {
            get {
                return TreeHitpoints;
            }
        }

        public int CastRange {
            get {
                return SpawnRange;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.TreeOfCorruption;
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
