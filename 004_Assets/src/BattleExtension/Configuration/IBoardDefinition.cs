/*
 * Board layout: a two-dimensional tile grid with width and height, plus spawn positions and item
 * placements.
 */
using BattleExtension.Enumerations;
using System.Collections.Generic;

namespace BattleExtension.Configuration
{
	public interface IBoardDefinition
	{
		int Width { get; }

		int Height { get; }

		ITileDefinition[,] Tiles { get; }

		IEnumerable<ISpawnData> SpawnData { get; }

		IEnumerable<IItemData> ItemData { get; }
	}
}
