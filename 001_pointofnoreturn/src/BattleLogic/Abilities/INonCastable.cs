/*
 * Lists the invalid casts, each with its reason, from a tile on a board.
 */
using BattleLogic.Tiles;
using System.Collections.Generic;

namespace BattleLogic.Abilities
{
    public interface INonCastable
    {
        IEnumerable<IInvalidAction> InvalidCastsFrom(ITile tile, Board board);
    }
}
