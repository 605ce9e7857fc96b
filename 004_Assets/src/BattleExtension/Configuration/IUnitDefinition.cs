/*
 * A unit to place: its stats, its view data and its board coordinates.
 */
namespace BattleExtension.Configuration
{
	public interface IUnitDefinition
	{
		IUnitStats BattleDefinition { get; }
		IUnitViewDefinition ViewDefinition { get; }
		int X { get; }
		int Y { get; }
	}
}
