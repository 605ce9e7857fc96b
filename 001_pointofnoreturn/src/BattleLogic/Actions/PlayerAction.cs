/*
 * Abstract base for anything a player does in a turn: Apply changes a battle state, and CopyFrom
 * rebuilds the action so it can run against a different state.
 */
using System;
using BattleLogic.Units;
using BattleLogic.Tiles;
using BattleLogic;

namespace BattleLogic.Actions
{
    [Serializable]
    public abstract class PlayerAction : ContextualCopy<PlayerAction,HeroBattleState>
    {
        public abstract BaseHeroPlayer Player { get; set; }

        public abstract PlayerAction CopyFrom (HeroBattleState battle);

        public abstract void Apply (HeroBattleState battle);

        protected PlayerAction ()
        {
            
        }

        public virtual void FinishTurn ()
        {
        }

    }
}
