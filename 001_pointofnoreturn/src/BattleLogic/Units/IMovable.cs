/*
 * Declares listing a unit's move actions on a given board.
 */
using System.Collections.Generic;
using BattleLogic.Tiles;
using BattleLogic.Actions;

namespace BattleLogic.Units
{
    public interface IMovable
    {
        IEnumerable<MoveAction> Moves(Board board);
    }
   
}
