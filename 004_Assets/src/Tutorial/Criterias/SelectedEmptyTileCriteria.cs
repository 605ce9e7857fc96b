using System;
using System.Collections.Generic;
using BattleLogic.Coordinates;
using Tutorial.Configuration;

namespace Tutorial.Criterias
{
	/// <summary>
	/// Fulfilled when the player selects one of the given empty battle tiles (the battle reports it as a
	/// <c>SelectTile</c> game action with the tile's name); inverted, when it selects another.
	/// </summary>
	public class SelectedEmptyTileCriteria : GameActionCriteria
	{
		private Func<IEnumerable<AxialCoord>> _tiles;

		public SelectedEmptyTileCriteria(bool isFailState) : base(isFailState)
		{
		}

		public void Init(Func<IEnumerable<AxialCoord>> tiles, bool inverted)
		{
			Init(TutorialGameAction.SelectTile, string.Empty, inverted);
			_tiles = tiles;
		}

		protected override bool MatchesId(string id)
		{
			foreach (AxialCoord tile in _tiles()) {
				if (id == ATutorialBatchConfig.TileAt(tile.X, tile.Y))
					return true;
			}
			return false;
		}
	}
}
