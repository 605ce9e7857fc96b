/*
 * Decorates a tile as a tower: it reports TileType.Tower, adds one to a ranged unit's range, has
 * height advantage over every non-tower tile, and connects only to its entrance.
 */
using BattleLogic.Units;

namespace BattleLogic.Tiles
{
	public class TowerTile : TileDecorator
	{
		private ITile entrance;

		public TowerTile(ITile tile, ITile entrance, int offset = 0): base(tile, offset)
		{
			this.entrance = entrance;
		}

		public TowerTile(ITile tile, int offset = 0): base(tile, offset)
		{
		}

		public void SetConnection(ITile entrance)
		{
			this.entrance = entrance;
		}

		public override bool HasAdvantageOver (ITile tile)
		{
			// Between two towers, the inner tile's own rule decides.
			return tile is TowerTile ? innerTile.HasAdvantageOver (tile) : true;
		}

		public override int RangeFor (SimpleRanged unit)
		{
			return base.RangeFor (unit) + 1;
		}

		public override bool IsConnected (ITile tile)
		{
			return tile == entrance; 
		}

		public override TileType TileType
		{
			get
			{ 
				return TileType.Tower;
			}
		}
	}
}
