/*
 * AI that always plays the first action offered by its unused units, so its choice follows the
 * order of units and their actions.
 */
using System;
using BattleLogic.Actions;
using BattleLogic.Units;
using BattleLogic;
using HeroLinq;

namespace BattleLogic.Players
{
    [Serializable]
    public class StupidAIExample : BaseHeroPlayer
    {
        public StupidAIExample ()
        {
        }

        public override PlayerAction Play (HeroBattleState battle)
        {
            return Actions (battle.Board).First ();
        }
    }
}
