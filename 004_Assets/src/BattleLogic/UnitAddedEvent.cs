/*
 * Records a unit placed on a tile, together with the SpawnContext it was created in, for dispatch
 * to IGameStateVisitor through Accept.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
	public class UnitAddedEvent : IGameStateEvent
	{
		public BaseUnit Unit;

		public ITile Tile;

		public SpawnContext Context;

		public UnitAddedEvent(BaseUnit unit, ITile tile, SpawnContext context)
		{
			this.Unit = unit;
			this.Tile = tile;
            this.Context = context;
		}

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
