/*
 * Always yields exactly one action. It is the last YieldAction among the offered actions or, if
 * there is none, a new YieldAction for the player's first unused unit.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Actions;
using HeroLinq;

namespace BattleLogic.Players
{
    public class YieldRule : IPlayingRule
    {
        private BaseHeroPlayer player;

        public YieldRule(BaseHeroPlayer player)
        {
            this.player = player;
        }

        public IEnumerable<PlayerAction> PlayStep(IEnumerable<PlayerAction> actions, HeroBattleState state)
        {
            // The fallback is built before the scan, so UnusedUnits().First() runs even when the
            // actions already hold a YieldAction.
            PlayerAction yieldAction = new YieldAction(player.UnusedUnits().First());

            if (actions.Count() > 0)
            {
                foreach (var action in actions)
                {
                    if (action is YieldAction)
                    {
                        yieldAction = action;
                    }
                }
            }

            yield return yieldAction;
        }
    }
}
