/*
 * Maps lock ability values parsed from JSON (a damage factor, an attack factor and a buff
 * duration) onto ILockDefinition properties named DamageMultiplier, AttackMultiplier and
 * BuffExpireTurns.
 */
namespace BattleExtension.Configuration
{
	using Alsanor.LitJSON;
	
	using System;
	

	
	
	[Serializable]
	public class ParsedLockDefinition : ILockDefinition
	{
        public double DamageFactor;

        public double AttackFactor;

        /// <summary>
        /// A turn count read through BuffExpireTurns; left at 0 if the data omits it.
        /// </summary>
        public int ExpireTurns;
		/// <summary>
		/// Starts at 1 from its initializer.
		/// </summary>
		public int count = 1;
		#region ILockDefinition implementation
		
		
		/// <summary>
		/// Fixed to Lock and never read from data.
		/// </summary>
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public BattleExtension.Enumerations.AbilityTypes Type {
			get {
				return BattleExtension.Enumerations.AbilityTypes.Lock;
			}
		}

			
		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public double DamageMultiplier {
			get {
				return this.DamageFactor;
			}
		}


		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public double AttackMultiplier {
			get {
				return this.AttackFactor;
			}
		}


		[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
		public int BuffExpireTurns {
			get {
				return this.ExpireTurns;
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
