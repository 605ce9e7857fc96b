/*
 * Tainting presence tuning, adding one damage multiplier to the base ability fields.
 */
namespace BattleExtension.Configuration
{
	public interface ITaintingPresenceDefinition : IAbilityDefinition
	{
		double DamageMultiplier { get; }
	}
}
