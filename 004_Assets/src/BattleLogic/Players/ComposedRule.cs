/*
 * Chains two playing rules so that the second runs only when the first picks nothing. The main
 * rule is stepped to its end, with each of its steps surfacing as a null, and its last non-null
 * action is yielded once it finishes. Otherwise the secondary rule's steps pass straight through.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using HeroLinq;

namespace BattleLogic.Players
{
    public static class IPlayingRuleExtensions
    {
        /// <summary>
        /// Chains nest to the left, so a.OrElse(b).OrElse(c) tries c only after a and b have both
        /// ended without a non-null action.
        /// </summary>
        public static IPlayingRule OrElse(this IPlayingRule rule, IPlayingRule other)
        {
            return new ComposedRule(rule, other);
        }
    }

    public class ComposedRule : IPlayingRule
    {
        private IPlayingRule mainRule;
        private IPlayingRule secondaryRule;

        public ComposedRule(IPlayingRule main, IPlayingRule secondary)
        {
            mainRule = main;
            secondaryRule = secondary;
        }

        public IEnumerable<PlayerAction> PlayStep(IEnumerable<PlayerAction> actions, HeroBattleState battle)
        {
            PlayerAction currentAction = null;

            foreach (var action in mainRule.PlayStep(actions, battle))
            {
                if (action != null)
                {
                    currentAction = action;
                }
                yield return null;
            }

            if (currentAction != null)
            {
                yield return currentAction;
                yield break;
            }

            foreach (var action in secondaryRule.PlayStep(actions, battle))
            {
                if (action != null)
                {
                    yield return action;
                }
                else
                {
                    yield return null;
                }
            }
        }
    }
}
