/*
 * Magical aura tuning, adding one damage reduction factor to the base ability fields.
 */
namespace BattleExtension.Configuration
{
	public interface IMagicalAuraDefinition : IAbilityDefinition
	{
		double DamageReductionFactor { get; }
	}
}
