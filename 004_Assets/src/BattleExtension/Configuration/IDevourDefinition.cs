/*
 * Devour tuning, adding a single Multiplier to the base ability fields.
 */
namespace BattleExtension.Configuration
{
	public interface IDevourDefinition : IAbilityDefinition
	{
		double Multiplier { get; }
	}
}
