/*
 * Ignores the offered actions and the state, and returns a YieldAction for this player's first
 * unused unit, wrapped by Repeat(1).
 */
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.Units;

namespace BattleLogic.Players
{
    public class YieldRule : IPlayingRule
    {
        BaseHeroPlayer player = null;
        public YieldRule(BaseHeroPlayer player)
        {
            this.player = player;
        }

        #region IPlayingRule Members

        public IEnumerable<PlayerAction> PlayStep(IEnumerable<PlayerAction> actions, HeroBattleState state)
        {
            return new YieldAction(this.player.UnusedUnits().First()).Repeat(1);
        }

        #endregion
    }
}
