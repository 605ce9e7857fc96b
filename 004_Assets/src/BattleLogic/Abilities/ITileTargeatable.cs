/*
 * Active abilities that also list, through TargetsFrom, the tiles they can target from a given
 * tile.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Abilities {
    /// <summary>
    /// IAbility and IEventAwareAbilty are already inherited through IActiveAbility, so naming them
    /// again adds no members.
    /// </summary>
    public interface ITileTargeatable : IAbility, IEventAwareAbilty, IActiveAbility {
        IEnumerable<ITile> TargetsFrom(ITile from, Board board);
    }
}
