/*
 * Drives a battle one action at a time. Step hands the turn on when the current one is over, asks
 * the current player for an action and applies it through StepExecutorHelper, then checks for a
 * winner. A winner check also runs on every turn change, through a handler hooked onto the current
 * state at construction. A GameEndedEvent is emitted only when a dispatcher is set. Subclasses
 * override GetPlayerAction or GetPlayerActionStep to choose actions differently.
 */
using BattleLogic.Actions;
using HeroLinq;
using System;
using System.Collections.Generic;

namespace BattleLogic
{
    public class HeroGameRunner : GameRunner
    {
        public GameStateEventDispatcher EventDispatcher;
        
        /// <summary>
        /// With no game given, a KillThemAllGame built from GameFactory is used.
        /// </summary>
        public HeroGameRunner(GameStateEventDispatcher eventDispatcher = null)
            : this(GameFactory.KillThemAllGame(null), eventDispatcher)
        {
        }
        
        public HeroGameRunner(BaseHeroGame game, GameStateEventDispatcher eventDispatcher = null)
        {
            Game = game;
            EventDispatcher = eventDispatcher;
            
            // Must run after Game is assigned, because it reads Game.CurrentState().
            HookTurnChangedWinnerEvent();
        }
        
        public BaseHeroGame Game { get; protected set; }
        
        protected void HookTurnChangedWinnerEvent()
        {
            Game.CurrentState().OnTurnChangedEventHandler.AddAction(_ => {
                checkWinner();
            });
        }
        
        /// <summary>
        /// Returns true only when there is a winner and a dispatcher. Without a dispatcher the win
        /// is not reported and false is returned even though Winner() is non-null.
        /// </summary>
        protected virtual bool checkWinner()
        {
            if (Game.Winner() != null && EventDispatcher != null)
            {
                EventDispatcher.EmitEvent(new GameEndedEvent(Game.Winner(), GameEndReason.Won));
                return true;
            }
            
            return false;
        }

        public void ThrowAnException()
        {
            throw new Exception("BattleLogic Exception");
        }

        public void ChangeTurnIfNeeded()
        {
            StepExecutorHelper.ChangeTurnIfNeeded(Game.TurnSystem());
        }
        
        public virtual IEnumerable<PlayerAction> GetPlayerActionStep(BaseHeroPlayer player)
        {
            return player.PlayStep(Game.CurrentState());
        }
        
        public virtual PlayerAction GetPlayerAction(BaseHeroPlayer player)
        {
            PlayerAction action = player.Play(Game.CurrentState());

            return action;
        }
        
        public IEnumerable<PlayerAction> ExecutePlayerActionStep()
        {
            BaseHeroPlayer currentPlayer = Game.TurnSystem().CurrentPlayer();
            IEnumerable<PlayerAction> actions = GetPlayerActionStep(currentPlayer);
            
            // Null entries are mapped to null instead of being executed.
            return actions.Select(action => action != null ? ExecutePlayerAction(action) : null);
        }
        
        public PlayerAction ExecutePlayerAction()
        {
            BaseHeroPlayer currentPlayer = Game.TurnSystem().CurrentPlayer();
            PlayerAction action = GetPlayerAction(currentPlayer);
            
            ExecutePlayerAction(action);

            return action;
        }
        
        public PlayerAction ExecutePlayerAction(PlayerAction action)
        {
            StepExecutorHelper.ExecutePlayerAction(action, Game.CurrentState());
            checkWinner();
            return action;
        }
        
        public int Run(int max)
        {
            var count = max;
            
            // The count is decremented before the test, so Run(5) takes at most four steps and
            // returns 0 when the limit is reached. A win after two steps returns 2. Run(1) takes
            // no steps. With max 0 the count starts at -1 and the loop stops only when a winner
            // appears.
            while ((count = count - 1) != 0 && Game.Winner() == null)
            {
                Step();
            }
            
            return count;
        }

        public void Step()
        {
            ChangeTurnIfNeeded();
            
            // Acting is skipped when the game is already won or the player to act has no units
            // left.
            if (Game.Winner() != null || Game.CurrentState().CurrentPlayer().Units.Count == 0)
                return;
            
            ExecutePlayerAction();
        }
    }
}
