/*
 * Master of plains tuning, adding one multiplier bonus to the base ability fields.
 */
namespace BattleExtension.Configuration
{
	public interface IMasterOfPlainsDefinition : IAbilityDefinition
	{
		double MultiplierBonus { get; }
	}
}
