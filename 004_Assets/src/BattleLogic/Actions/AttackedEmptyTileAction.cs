/*
 * Yield action for an attack aimed at an empty tile: it changes nothing on the board and only
 * emits an AttackedEmptyTileEvent.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class AttackedEmptyTileAction : YieldAction
    {
        public ITile To { get; private set; }

		HeroBattleState state;

        public AttackedEmptyTileAction(BaseUnit unit, ITile to, HeroBattleState state)
            : base(unit)
        {
            To = to;
			this.state = state;
        }
        
        public override void Apply(HeroBattleState state)
        {
			// Uses the state stored at construction; the state parameter of Apply is not read.
			if (this.state.EventDispatcher != null) {
				var gameEvent = new AttackedEmptyTileEvent (Source as BaseUnit, To);
				this.state.EventDispatcher.EmitEvent (gameEvent);
			}
        }
        
        public override string ToString()
        {
            return string.Format("[AttackedEmptyTileAction: Source={0}, To={1}]", Source, To);
        }   
    }
}
