/*
 * Static steps shared by the runners: one applies an action after marking its turn finished, and
 * one hands the turn to the next player when the current turn is over.
 */
using BattleLogic.Actions;

namespace BattleLogic
{
    public class StepExecutorHelper
    {
        public StepExecutorHelper()
        {
        }

        public static void ExecutePlayerAction(PlayerAction action, HeroBattleState state)
        {
            action.FinishTurn();
            action.Apply(state);
        }

        public static void ChangeTurnIfNeeded(HeroBattleState turnSystem)
        {
            if (turnSystem.TurnOver())
            {
                // The outgoing player's TurnOver runs before NextPlayer. NewTurn then runs on
                // whichever player is current afterwards.
                turnSystem.CurrentPlayer().TurnOver();
                turnSystem.NextPlayer();

                BaseHeroPlayer nextPlayer = turnSystem.CurrentPlayer();
                nextPlayer.NewTurn();
            }
        }
    }
}
