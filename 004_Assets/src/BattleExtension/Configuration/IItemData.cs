/*
 * Item placements by id and coordinates, and item definitions whose Apply overloads take and
 * return unit stats and view data.
 */
namespace BattleExtension.Configuration
{
	public interface IItemData
	{
		string ItemId { get; }
		int X { get; }
		int Y { get; }
	}

	public interface IItemDefinition
	{
		int Level { get; }
		IUnitStats Apply(IUnitStats statsToModify);
		IUnitViewDefinition Apply(IUnitViewDefinition view);
	}
}
