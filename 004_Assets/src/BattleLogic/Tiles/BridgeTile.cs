/*
 * Decorates a tile as a bridge: it reports TileType.Bridge and connects only to its start and end
 * tiles, while other members go to the wrapped tile.
 */
namespace BattleLogic.Tiles
{
	public class BridgeTile : TileDecorator
	{

	
		private ITile start;
		private ITile end;

		public BridgeTile(ITile tile, ITile start, ITile end, int offset = 0): base(tile, offset)
		{
			this.start = start;
			this.end = end;
		}

		/// <summary>
		/// Both ends stay null until SetConnections is called.
		/// </summary>
		public BridgeTile(ITile tile, int offset = 0): base(tile, offset)
		{
		}

		public void SetConnections(ITile start, ITile end){
			this.start = start;
			this.end = end;
		}
			
		public override bool IsConnected (ITile tile)
		{
			return tile == this.end || tile == this.start;
		}

		public override TileType TileType
		{
			get
			{ 
				return TileType.Bridge;
			}
		}
	}
}
