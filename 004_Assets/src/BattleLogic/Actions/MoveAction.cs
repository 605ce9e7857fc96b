/*
 * Moves its source to tile To on the state's board; ConditionalMoveAction extends it with an
 * on-board check.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class MoveAction : YieldAction
    {
        public ITile To { get; private set; }
        
        public MoveAction (TileObject unit, ITile to) : base (unit)
        {
            this.To = to;
        }
        
        public override void Apply(HeroBattleState state)
        {
            Source.Move(To, state.Board);
        }

        public override string ToString()
        {
            return string.Format("[MoveAction: Source={0}, To={1}]", Source, To);
        }

    }
}
