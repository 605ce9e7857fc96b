/*
 * Yield action that calls Source.Swap with the other tile object on the state's board.
 */
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Actions
{
    public class SwapAction : YieldAction
    {
        public TileObject With { get; private set; }

        public SwapAction(TileObject unit, TileObject other) : base(unit)
        {
            With = other;
        }

        public override void Apply(HeroBattleState state)
        {
            // Any effect on With comes only through Source.Swap; this action holds no other step.
            Source.Swap(With, state.Board);
        }

        public override string ToString()
        {
            return string.Format("[SwapAction: Exchange={0}, With={1}]", Source, With);
        }
    }
}
