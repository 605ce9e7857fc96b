/*
 * Placed environment unit, reusing IUnitStats for its stats, with view data, ally index and
 * coordinates.
 */
namespace BattleExtension.Configuration
{
	public interface IEnvironmentUnitDefinition
	{
		IUnitStats BattleDefinition { get; }
		IEnvironmentViewDefinition ViewDefinition { get; }
		int AllyIndex { get; }
		int X { get; }
		int Y { get; }
	}
}
