/*
 * Picks the candidate action with the highest fitness, scoring one action per enumeration step so
 * a caller can spread the work out; the last yielded element is the chosen action, or null if none
 * scored above -1.
 */
using System.Collections.Generic;
using BattleLogic.Actions;

namespace BattleLogic.Players
{
    public abstract class FitnessSelectionRule : IPlayingRule
    {
        public float CurrentBenefit { get; private set; }
        public IEnumerable<PlayerAction> PlayStep(IEnumerable<PlayerAction> actions, HeroBattleState state)
        {
            IEnumerable<PlayerAction> filteredActions = this.Filter(actions, state);
            // Starting at -1 means only actions scoring above -1 can be chosen.
            this.CurrentBenefit = -1;
            PlayerAction currentAction = null;
            foreach (var action in filteredActions)
            {
                // Yielded before each scoring, so only the final element is meaningful.
                yield return null;
                float? newBenefit = this.Fitness(action, state);

                // The strict comparison keeps the earliest of tied actions.
                if (newBenefit.HasValue && ( newBenefit.HasValue && newBenefit.Value > this.CurrentBenefit)) {
                    this.CurrentBenefit = newBenefit.Value;
                    currentAction = action;
                }
            }
            yield return currentAction;
        }

        public abstract float? Fitness(PlayerAction action, HeroBattleState state);

        public virtual IEnumerable<PlayerAction> Filter(IEnumerable<PlayerAction> actions, HeroBattleState state)
        {
            return actions;
        }
    }
}
