/*
 * Furious whirlwind tuning, adding one damage multiplier to the base ability fields.
 */
namespace BattleExtension.Configuration
{
	public interface IFuriousWhirlwindDefinition : IAbilityDefinition
	{
		double DamageMultiplier { get; }
	}
}
