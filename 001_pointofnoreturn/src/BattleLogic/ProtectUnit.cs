using BattleLogic;
using BattleLogic.Units;
using System;
using HeroLinq;

namespace BattleLogic
{
    [Serializable]
    public class ProtectUnit : KillThemAllHeroGame
    {
        public ProtectUnit (HeroBattleState state, string unitName, int turns) : base (state)
        {
            ProtegeeName = unitName;
            TurnsToSurvive = turns;
        }

        #region Victory Condition

        /*
         * Protection conditions are configured through two values. The name of the unit (given as a string) which needs to be protected. 
         * And the number of turns which need to pass with this unit alive for victory.
         */
        public string ProtegeeName { get; set; }

        public int TurnsToSurvive { get; set; }


        #endregion

        /*
         * Returns the unit designated by the victory condition.
         * The unit is configured by its name and the availability of the unit depends on the current state on the board.
         */

        public SimpleMelee Protegee ()
        {
            var alltiles = CurrentState ().Players.SelectMany (player => player.Units);
            return alltiles.OfType<SimpleMelee> ().Where (unit => unit.Name == ProtegeeName).FirstOrDefault ();
        }

        /*
         * Encapsulate the logic for checking for defeat and victory in protection battles.
         */

        public override BaseHeroPlayer Winner ()
        {
            var unitToProtect = Protegee ();
            if (unitToProtect == null || unitToProtect.DamageSystem.IsDead ()) {
                // The second player in the current list is declared winner.
                return Players ().Skip (1).First ();
            } else if (CurrentState ().CurrentTurn () >= TurnsToSurvive) {
                return unitToProtect.Owner;
            } else {
                // Before the limit, the normal last-player-standing rule still applies.
                return base.Winner ();
            }
        }
    }
}
