/*
 * Builds a unit definition from a string id and an integer level.
 */
namespace BattleExtension.Configuration
{
	public interface IUnitDefinitionFactory
	{
		IUnitDefinition getUnitDefinition(string id, int level);
	}
}
