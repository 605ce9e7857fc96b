using System;
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Units;
using BattleLogic;
using HeroLinq;

namespace BattleLogic
{
    /*
	 * The base class for any kind of player of this game
	 * Contract: It is mainly - but not fully - a wrapper around the concept of a list of units
	 * Implementations might use the convenient methods UnusedUnits() and Actions() or other means
	 */
    [Serializable]
    public class BaseHeroPlayer
    {
        /// <summary>
        /// The given list is kept as it is and mutated by AddUnit and RemoveUnit.
        /// </summary>
        public BaseHeroPlayer (IList<TileObject> units)
        {
            Units = units;
        }

        public BaseHeroPlayer () : this (new List<TileObject> ())
        {
        }

        public IList<TileObject> Units { get; private set; }

        #region Modifiers

        /// <summary>
        /// The same unit instance may appear only once; adding it again throws.
        /// </summary>
        public void AddUnit (TileObject unit)
        {
            if (Units.Contains (unit)) {
                throw new HeroGameModelException ("Player can only have one copy of a particular Unit");
            }
            Units.Add (unit);
        }

        /// <summary>
        /// Removing a unit that is not in the list does nothing.
        /// </summary>
        public void RemoveUnit (TileObject unit)
        {
            Units.Remove (unit);
        }

        #endregion

        /*
         * Provides the list of unused units on a particular board
         * Units are considered used if their IsTurnOver() value is true
         * Implementations can use this method to retrieve the list of unused units
		*/

        public IEnumerable<TileObject> UnusedUnits ()
        {
            // A unit counts as used once IsTurnOver is true; NewTurn on the units is what makes
            // them available again.
            return Units.Where (unit => { return !unit.IsTurnOver (); });
        }

        /*
         * Provides an enumarable of all the posible actions on a certain board
		 * it is the aggregate of all actions retrieved from unused units
		 */

        public virtual IEnumerable<TileObjectAction> Actions (Board board)
        {
            // Only units that have not finished their turn contribute actions.
            return UnusedUnits ().SelectMany (unit => { return unit.Actions (board); });
        }


        /*
         * Send the TurnOver notification to its units
		 * TurnOver is triggered at the end of the player's turn
		 * It is mainly a signal to cleanup the state so no pending actions are accidentally re-executed
		 */

        public virtual void TurnOver ()
        {
            // Every unit is notified, whether it was used this turn or not.
            foreach (TileObject unit in Units) {
                unit.TurnOver ();
            }
        }

        /*
 		 * Send the NewTurn notification to its units
		 * NewTurn is triggered at the beginning of the player's turn
		 * It is mainly a signal to setup the state for this player's turn 
		 */

        public virtual void NewTurn ()
        {
            // Every unit is notified so all of them can act again.
            foreach (TileObject unit in Units) {
                unit.NewTurn ();
            }
        }

        /*
		 * Provides a PlayerAction to apply to a certain state given a HeroBattleState to be used as replicate
		 * It is declared as virtual so that AIs and other complicated players can provide their own implementations
		 */

        public BattleLogic.Actions.PlayerAction Surrender ()
        {
            return new BattleLogic.Actions.SurrenderAction (this);
        }

        /// <summary>
        /// PlayStep and Play are each written in terms of the other, so a subclass must override at
        /// least one of them.
        /// </summary>
        public virtual IEnumerable<BattleLogic.Actions.PlayerAction> PlayStep (HeroBattleState battle)
        {
            yield return Play (battle);
        }

        public virtual BattleLogic.Actions.PlayerAction Play (HeroBattleState battle)
        {
            // The last action yielded by PlayStep is the one played.
            return PlayStep (battle).Last ();
        }


    }
}
