/*
 * One board tile: id, terrain type, integer height, rotation and a double Bonus.
 */
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
	public interface ITileDefinition
	{
		int TileId { get; }
		TileTypes Type { get; }
		int Height { get; }
		TileRotation Rotation { get; }
		double Bonus { get; }
	}
}
