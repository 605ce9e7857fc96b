/*
 * Base for a game mode: it holds one HeroBattleState, exposes its players and leaves Winner to
 * subclasses. TurnSystem and CurrentState both return that same state object.
 */
using System;
using System.Collections.Generic;
using BattleLogic;

namespace BattleLogic
{
    [Serializable]
    public abstract class BaseHeroGame
    {
        protected HeroBattleState currentState;

        public abstract BaseHeroPlayer Winner ();

        public BaseHeroGame (HeroBattleState state)
        {
            currentState = state;
        }

        public IEnumerable<BaseHeroPlayer> Players ()
        {
            return currentState.Players;
        }

        public HeroBattleState TurnSystem ()
        {
            return CurrentState ();
        }

        public HeroBattleState CurrentState ()
        {
            return currentState;
        }
    }
}
