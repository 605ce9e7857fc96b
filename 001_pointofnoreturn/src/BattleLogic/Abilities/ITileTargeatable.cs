/*
 * Extends an ability with the tiles it can target from a given tile.
 */
using BattleLogic.Tiles;
using System.Collections.Generic;

namespace BattleLogic.Abilities
{
    public interface ITileTargeatable:IAbility
    {

        IEnumerable<ITile> TargetsFrom(ITile from, Board board);

    }
}
