/*
 * Mirrors the tree of corruption definition with a heal bonus in place of a damage bonus. It
 * exposes the loaded tree lifetime, hit points and spawn range through ITreeOfHealingDefinition,
 * with the type fixed to TreeOfHealing.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;




    [Serializable]
	public class ParsedTreeOfHealingDefinition : ITreeOfHealingDefinition
	{
        /// <summary>
        /// Returned unchanged as HealMultiplier.
        /// </summary>
        public double HealBonus;
        public int    TreeExpire;
        public int    TreeHitpoints;
        public int    SpawnRange;
		/// <summary>
		/// Defaults to 1.
		/// </summary>
		public int count = 1;
		#region ITreeOfHealingDefinition implementation


        /// <summary>
        /// As in the corruption definition, these four getters lack the JsonIgnore attribute that
        /// Type and Count carry.
        /// </summary>
        public double HealMultiplier {
            get {
                return HealBonus;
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
                return BattleExtension.Enumerations.AbilityTypes.TreeOfHealing;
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
