/*
 * Defines the data shapes that the JSON mapper fills from battle configuration text, and exposes
 * them through the battle logic's definition interfaces. Public fields receive the mapped values.
 * Read-only properties marked to be ignored in both directions hand the same objects out as
 * interface types. ParsedBattleConfig is the root: its numeric battle settings sit beside a
 * ParsedAbilitiesConfig that holds one entry per ability. The environment item classes are a
 * separate shape made of an id, a list of ability names and a small stats block.
 */
using System;

using BattleExtension.Enumerations;

using Alsanor.LitJSON;

using UnityEngine;

namespace BattleExtension
{
	namespace Configuration
	{
		/// <summary>
		/// Mapped settings for the tainting presence ability. The JSON keys are the field names
		/// AttackMultiplier and count, and the interface view exposes them as DamageMultiplier and
		/// Count.
		/// </summary>
		[Serializable]
		public class ParsedTaintingPresenceDefinition : IAbilityDefinition, ITaintingPresenceDefinition
		{
			public double AttackMultiplier;
			/// <summary>
			/// Set to 1 when the object is constructed, so Count reports 1 unless the mapper
			/// assigns another value.
			/// </summary>
			public int count = 1;

			/// <summary>
			/// The type is fixed by the class rather than read from JSON; the ignore flags mean the
			/// mapper neither writes nor reads a key for it.
			/// </summary>
			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public AbilityTypes Type { get { return AbilityTypes.TaintingPresence; } }

			/// <summary>
			/// Returns AttackMultiplier unchanged, so 1.5 in the JSON gives a DamageMultiplier of
			/// 1.5.
			/// </summary>
			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public double DamageMultiplier { get { return AttackMultiplier; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public int Count { get { return count; } }
		}

		/// <summary>
		/// Holds one mapped entry per ability, each field named after its ability plus a Config
		/// suffix. It implements IAbilitiesDefinition by returning those same objects through
		/// interface-typed properties. A field the mapper never assigns stays null, and its
		/// property then returns null.
		/// </summary>
		[Serializable]
		public class ParsedAbilitiesConfig : IAbilitiesDefinition
		{
			public ParsedMortarDefinition MortarConfig;
			public ParsedExplodeOnDeathDefinition ExplodeOnDeathConfig;
			/// <summary>
			/// RainOfFire through MagicalAttack share the generic ParsedAbilityDefinition type; the
			/// other abilities each have their own parsed type that exposes a matching interface.
			/// </summary>
			public ParsedAbilityDefinition RainOfFireConfig;
			public ParsedAbilityDefinition NovaConfig;

			public ParsedAbilityDefinition PushBackConfig;

			public ParsedAbilityDefinition LanceDanceConfig;

			public ParsedAbilityDefinition RetributionConfig;

			public ParsedAbilityDefinition BattlefieldControlConfig;

			public ParsedAbilityDefinition PhysicalAttackConfig;
			public ParsedAbilityDefinition MagicalAttackConfig;
			public ParsedAbilityDefinition DualShotConfig;
			public ParsedCripplingShotDefinition CripplingShotConfig;
			public ParsedFuriousWhirlwindDefinition FuriousWhirlwindConfig;
			public ParsedRushDefinition RushConfig;
			public ParsedEvasionDefinition EvasionConfig;
			public ParsedProtectedFlanksDefinition ProtectedFlanksConfig;
			public ParsedCounterShockDefinition CounterShockConfig;
			public ParsedLightningAttackDefinition LightningAttackConfig;
			public ParsedMonsterSlayerDefinition MonsterSlayerConfig;
			public ParsedMasterOfPlainsDefinition MasterOfPlainsConfig;
			public ParsedLockDefinition LockConfig;
			public ParsedHealingPresenceDefinition HealingPresenceConfig;
			public ParsedTreeOfHealingDefinition TreeOfHealingConfig;
			public ParsedDevourDefinition DevourConfig;
			public ParsedSlamDefinition SlamConfig;
			public ParsedDeviousStrikeDefinition DeviousStrikeConfig;
			public ParsedWeaknessDefinition WeaknessConfig;
			public ParsedTreeOfCorruptionDefinition TreeOfCorruptionConfig;
			public ParsedThickSkinDefinition ThickSkinConfig;
			public ParsedDeviousStepDefinition DeviousStepConfig;
			public ParsedMagicalAuraDefinition MagicalAuraConfig;
			public ParsedBloodFrenzyDefinition BloodFrenzyConfig;
			public ParsedTaintingPresenceDefinition TaintingPresenceConfig;

			/// <summary>
			/// Each property below only returns its field. Adding an ability needs both a public
			/// field for the mapper and an ignored property here, so that the interface stays in
			/// step with the JSON shape.
			/// </summary>
			[JsonIgnore ( JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing )]
			public IMortarDefinition Mortar
			{
				get { return MortarConfig; }
			}


			[JsonIgnore ( JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing )]
			public IExplodeOnDeathDefinition ExplodeOnDeath { get { return ExplodeOnDeathConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IAbilityDefinition RainOfFire { get { return RainOfFireConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IAbilityDefinition Nova { get { return NovaConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IAbilityDefinition PushBack { get { return PushBackConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IAbilityDefinition LanceDance { get { return LanceDanceConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IAbilityDefinition Retribution { get { return RetributionConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IAbilityDefinition BattlefieldControl { get { return BattlefieldControlConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IAbilityDefinition PhysicalAttack { get { return PhysicalAttackConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IAbilityDefinition MagicalAttack { get { return MagicalAttackConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IAbilityDefinition DualShot { get { return DualShotConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public ICripplingShotDefinition CripplingShot { get { return CripplingShotConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IFuriousWhirlwindDefinition FuriousWhirlwind { get { return FuriousWhirlwindConfig; } }
			
			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IRushDefinition Rush { get { return RushConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IEvasionDefinition Evasion { get { return EvasionConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IProtectedFlanksDefinition ProtectedFlanks { get { return ProtectedFlanksConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public ICounterShockDefinition CounterShock { get { return CounterShockConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public ILightningAttackDefinition LightningAttack { get { return LightningAttackConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IMonsterSlayerDefinition MonsterSlayer { get { return MonsterSlayerConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IMasterOfPlainsDefinition MasterOfPlains { get { return MasterOfPlainsConfig; } }
			
			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public ILockDefinition Lock { get { return LockConfig; } }
			
			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IHealingPresenceDefinition HealingPresence { get { return HealingPresenceConfig; } }
			
			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public ITreeOfHealingDefinition TreeOfHealing { get { return TreeOfHealingConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IDevourDefinition Devour { get { return DevourConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public ISlamDefinition Slam { get { return SlamConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IDeviousStrikeDefinition DeviousStrike { get { return DeviousStrikeConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IWeaknessDefinition Weakness { get { return WeaknessConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public ITreeOfCorruptionDefinition TreeOfCorruption { get { return TreeOfCorruptionConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IThickSkinDefinition ThickSkin { get { return ThickSkinConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IDeviousStepDefinition DeviousStep { get { return DeviousStepConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IMagicalAuraDefinition MagicalAura { get { return MagicalAuraConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public IBloodFrenzyDefinition BloodFrenzy { get { return BloodFrenzyConfig; } }

			[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
			public ITaintingPresenceDefinition TaintingPresence { get { return TaintingPresenceConfig; } }
		}

		/// <summary>
		/// Root object of the battle configuration JSON; field names must match the keys exactly,
		/// because the mapper binds them by name. No range checks happen in this class, so values
		/// reach the battle logic as written.
		/// </summary>
		public class ParsedBattleConfig
		{
			public double attackModifierUnitStandingHigher;
			public double attackModifierUnitStandingLower;
			public double forestDamageReduction;
			public double villageHealBonus;
			public double swampDamageFactor;
			public double effectivenessAttackFactor;
			public double effectivenessDefenseFactor;
			public double effectivenessMax;
			public double effectivenessMin;
			public double decimationFactor;

			/// <summary>
			/// The unit count bounds are two independent integers; nothing here ties the minimum to
			/// the maximum.
			/// </summary>
			public int minUnitsToBringByPlayer;
			public int maxUnitsToBringByPlayer;

			/// <summary>
			/// Nested object whose JSON key must be AbilitiesConfig.
			/// </summary>
			public ParsedAbilitiesConfig AbilitiesConfig;
		}
	}

	namespace BattleLogicExtension
	{
		/// <summary>
		/// Parsed description of one environment item: its id, the ability names it carries, and a
		/// stats block.
		/// </summary>
		public class ParsedEnvironmentItem
		{
			public string id;
			/// <summary>
			/// Kept as raw strings; nothing in this class converts them to ability types.
			/// </summary>
			public string[] abilities;
			public ParsedEnvironmentItemStats stats;
		}

		/// <summary>
		/// Integer stats for an environment item; maxA and minA are not checked against each other.
		/// </summary>
		public class ParsedEnvironmentItemStats
		{
			public int maxA;
			public int minA;
			public int hp;
		}
	}
}
