/*
 * Base for rules that choose the single highest-scoring action. PlayStep filters the candidates,
 * scores each one with Fitness, and returns the best.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;

namespace BattleLogic.Players
{
  public abstract class FitnessSelectionRule : IPlayingRule
  {
    public float CurrentBenefit { get; private set; }

    /// <summary>
    /// Lazily yields null before scoring each candidate and then yields the chosen action last, so
    /// only the final item is the result. A score must exceed -1 to be chosen. Null scores are
    /// skipped, and ties keep the earlier action. With no qualifying action, or an empty list, the
    /// final item is null.
    /// </summary>
    public IEnumerable<PlayerAction> PlayStep(IEnumerable<PlayerAction> actions, HeroBattleState state)
    {
      actions = Filter(actions);

      CurrentBenefit = -1f;
      PlayerAction currentAction = null;
      foreach (PlayerAction action in actions)
      {
        yield return null;
        float? newBenefit = Fitness(action, state);
        if (newBenefit.HasValue)
        {
          if (newBenefit.HasValue && newBenefit.Value > CurrentBenefit)
          {
            CurrentBenefit = newBenefit.Value;
            currentAction = action;
          }
        }
      }
      yield return currentAction;
    }

    public abstract float? Fitness(PlayerAction action, HeroBattleState state);

    public virtual IEnumerable<PlayerAction> Filter(IEnumerable<PlayerAction> actions)
    {
      return actions;
    }
  }
}
