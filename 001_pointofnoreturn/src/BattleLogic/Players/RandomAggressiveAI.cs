using System;
using BattleLogic.Actions;
using BattleLogic.Units;
using BattleLogic;
using HeroLinq;

namespace BattleLogic.Players
{
    [Serializable]
    public class RandomAggressiveAI : BaseHeroPlayer
    {
        public RandomAggressiveAI ()
        {

        }

        public override PlayerAction Play (HeroBattleState battle)
        {
            // Takes the first offensive action in unit order.
            var actions = Actions (battle.Board).Where (action => action.IsOffensive ());
            // If there is no offensive action, the first unused unit yields; with no unused unit
            // left the exception escapes from the catch.
            try {
                return actions.First ();
            } catch (Exception) {
                //this catch deals with the case in which there are no meaningful actions
                return new YieldAction (UnusedUnits ().First ());
            }
        }
    }
}
