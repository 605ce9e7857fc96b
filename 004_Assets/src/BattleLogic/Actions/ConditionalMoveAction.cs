/*
 * Move action that does nothing when its source is no longer on the board, so a step queued
 * earlier can still run after its unit was removed.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class ConditionalMoveAction : MoveAction
    {
        public ConditionalMoveAction (TileObject unit, ITile to) : base (unit, to)
        {
        }
        
        public override void Apply(HeroBattleState state)
        {
            if (Source.ExistsOnBoard)
            {
                Source.Move(To, state.Board);
            }
        }

        public override string ToString()
        {
            return string.Format("[ConditionalMoveAction: Source={0}, To={1}]", Source, To);
        }

    }
}
