/*
 * Generic copy contract that builds an A from a Context.
 */
using BattleLogic.Tiles;
using BattleLogic.TurnBasedGame;
using BattleLogic.Units;

namespace BattleLogic {
    public interface ContextualCopy<A, Context> {
        A CopyFrom2(Context context);
    }
}
