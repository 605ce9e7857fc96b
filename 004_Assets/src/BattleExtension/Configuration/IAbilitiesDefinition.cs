/*
 * Groups the per-ability tuning records that a battle config or a unit can carry. Each record
 * extends IAbilityDefinition, which pairs an AbilityTypes value with a Count. Abilities that need
 * extra numbers expose a specialised interface, while the rest use the base type directly.
 */
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
	/// <summary>
	/// Both IBattleConfig.AbilitiesConfig and IUnitStats.Abilities return this type, so battle-wide
	/// and per-unit ability tuning share one shape.
	/// </summary>
	public interface IAbilitiesDefinition
	{
		IMortarDefinition Mortar { get; }
		IExplodeOnDeathDefinition ExplodeOnDeath { get; }
		ICripplingShotDefinition CripplingShot { get; }
		IFuriousWhirlwindDefinition FuriousWhirlwind { get; }
		IAbilityDefinition RainOfFire { get; }
		IAbilityDefinition Nova { get; }
		IAbilityDefinition PushBack { get; }
		IAbilityDefinition LanceDance { get; }
		IAbilityDefinition Retribution { get; }
		IAbilityDefinition BattlefieldControl { get; }
		IAbilityDefinition PhysicalAttack { get; }
		IAbilityDefinition MagicalAttack { get; }
		IAbilityDefinition DualShot { get; }
		IRushDefinition Rush { get; }
		IEvasionDefinition Evasion { get; }
		IProtectedFlanksDefinition ProtectedFlanks { get; }
		ICounterShockDefinition CounterShock { get; }
		ILightningAttackDefinition LightningAttack { get; }
		IMonsterSlayerDefinition MonsterSlayer { get; }
		ILockDefinition Lock { get; }
		IMasterOfPlainsDefinition MasterOfPlains { get; }
		IHealingPresenceDefinition HealingPresence { get; }
		ITreeOfHealingDefinition TreeOfHealing { get; }
		IDevourDefinition Devour { get; }
		ISlamDefinition Slam { get; }
		IDeviousStrikeDefinition DeviousStrike { get; }
		IWeaknessDefinition Weakness { get; }
		ITreeOfCorruptionDefinition TreeOfCorruption { get; }
		IThickSkinDefinition ThickSkin { get; }
		IDeviousStepDefinition DeviousStep { get; }
		IMagicalAuraDefinition MagicalAura { get; }
		IBloodFrenzyDefinition BloodFrenzy { get; }
		ITaintingPresenceDefinition TaintingPresence { get; }
	}

	/// <summary>
	/// Base interface that the specialised ability definitions extend with their own tuning values
	/// on top of Type and Count.
	/// </summary>
	public interface IAbilityDefinition
	{
		AbilityTypes Type { get; }
		int Count { get; }
	}
}
