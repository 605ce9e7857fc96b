/*
 * Builds a width by height grid of tiles. Each tile gets a reference to the shared grid, its
 * coordinates and the offset, and the second constructor lets a factory choose the tile type.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;
using System;
using BattleLogic;
using BattleLogic.Effects;

namespace BattleLogic
{
	[Serializable]
	public class PositionsContainer : Immutable
	{
		public PositionsContainer (int width, int height, int offset = 0)
		{
			Positions = new ITile[width, height];
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					// Tiles are created column by column, so while a tile is being constructed the
					// cells after it are still null.
					Positions [i, j] = new Tile (Positions, i, j, offset);
				}
			}
		}

		public PositionsContainer (int width, int height, ITileFactory tileFactory, int offset = 0)
		{
			Positions = new ITile[width, height];
			for (int i = 0; i < width; i++) {
				for (int j = 0; j < height; j++) {
					Positions [i, j] = tileFactory.GetTile (Positions, i, j, offset);
				}
			}
		}

		public ITile[,] Positions { get; private set; }
	}
}
