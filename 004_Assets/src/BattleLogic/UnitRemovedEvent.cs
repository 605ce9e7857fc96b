/*
 * Carries the removed unit to IGameStateVisitor through Accept.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic
{
	public class UnitRemovedEvent : IGameStateEvent
	{
		public BaseUnit Unit;
		

		public UnitRemovedEvent(BaseUnit unit)
		{
			this.Unit = unit;
		}

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
