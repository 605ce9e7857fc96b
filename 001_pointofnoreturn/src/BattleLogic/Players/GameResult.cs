/*
 * Outcome of a simulated match. For a positive IterationsLeft, MatchValue scores a win between 0
 * and 1 and a loss between -1 and 0.
 */
using System;
using BattleLogic;

namespace BattleLogic.Players
{
    [Serializable]
    public class GameResult
    {
        public bool Won;
        public int IterationsLeft;

        public GameResult (bool won, int iterationsLeft)
        {
            this.Won = won;
            this.IterationsLeft = iterationsLeft;
        }

        public double MatchValue ()
        {
            if (IterationsLeft == 0) {
                return 0;
            }
            // With 4 iterations left a win scores 0.75 and a loss -0.75; with 1 left both score 0.
            if (Won) {
                return 1 - 1d / IterationsLeft;
            } else {
                return -(1 - 1d / IterationsLeft);
            }
        }
    }
}
