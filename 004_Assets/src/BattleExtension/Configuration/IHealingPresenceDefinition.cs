/*
 * Healing presence tuning, adding one heal percentage to the base ability fields.
 */
namespace BattleExtension.Configuration
{
	public interface IHealingPresenceDefinition : IAbilityDefinition
	{
		double HealPercentage { get; }
	}
}
