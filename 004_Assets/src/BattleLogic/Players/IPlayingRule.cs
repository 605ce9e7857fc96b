/*
 * Takes candidate player actions and a state, and returns the actions to play.
 */
using System.Collections.Generic;
using BattleLogic.Actions;

namespace BattleLogic.Players {
    public interface IPlayingRule {
        IEnumerable<PlayerAction> PlayStep(IEnumerable<PlayerAction> actions, HeroBattleState state);
    }
}
