/*
 * Lists move actions and reachable tiles; range defaults to -1 when omitted.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;

namespace BattleLogic.Units {
    public interface IMovable {
        IEnumerable<MoveAction> Moves(Board board);
        IEnumerable<ITile> ReachableTiles(Board board, int range = -1);
    }
}
