/*
 * Holds devious step settings read from JSON and presents them through IDeviousStepDefinition
 * under different names: ReductionFactor becomes DamageReductionFactor and
 * AmountAffectedAttacksPerTurn becomes NumAffectedAttacksPerTurn.
 */
namespace BattleExtension.Configuration
{

    using Alsanor.LitJSON;

    using System;





    [Serializable]
	public class ParsedDeviousStepDefinition : IDeviousStepDefinition
	{
        /// <summary>
        /// JSON keys match these field names, so renaming a field changes what the data must
        /// contain while the interface stays the same.
        /// </summary>
        public double ReductionFactor;
        public int    AmountAffectedAttacksPerTurn;
		/// <summary>
		/// Initialized to 1 for data that omits it.
		/// </summary>
		public int count = 1;
		#region IDeviousStepDefinition implementation


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public BattleExtension.Enumerations.AbilityTypes Type {
            get {
                return BattleExtension.Enumerations.AbilityTypes.DeviousStep;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public double DamageReductionFactor {
            get {
                return ReductionFactor;
            }
        }


        [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
        public int NumAffectedAttacksPerTurn {
            get {
                return AmountAffectedAttacksPerTurn;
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
