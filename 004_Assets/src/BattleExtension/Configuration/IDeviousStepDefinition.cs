/*
 * Devious step tuning: a damage reduction factor and a per-turn count of affected attacks.
 */
namespace BattleExtension.Configuration
{
	public interface IDeviousStepDefinition : IAbilityDefinition
	{
		double DamageReductionFactor { get; }
		int NumAffectedAttacksPerTurn { get; }
	}
}
