/*
 * Maps candidate player actions and the battle state to the actions for one play step.
 */
using BattleLogic.Actions;
using System.Collections.Generic;

namespace BattleLogic.Players
{
    public interface IPlayingRule
    {
        IEnumerable<PlayerAction> PlayStep(IEnumerable<PlayerAction> actions, HeroBattleState state);
    }
}
