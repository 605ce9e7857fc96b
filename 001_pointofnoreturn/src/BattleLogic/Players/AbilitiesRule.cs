/*
 * Scores ability actions for fitness-based selection. Filter keeps only actions for which
 * IsAbilityAction holds. Fitness rates either a bare ability or a two-step sequence of a move
 * followed by the ability. AbilityActionFitness picks a scorer by the ability's runtime type. Each
 * scorer returns a number or null, and a null result falls back to -100, as does an ability type
 * with no scorer. The scorers read terrain values through TerrainHelpers and damage predictions
 * from the attack steps inside the ability.
 */
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Coordinates;
using BattleLogic.Effects;
using BattleLogic.Players.Exceptions;
using BattleLogic.Players.Helpers;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Utils.Extensions;
using System;
using System.Collections.Generic;
using HeroLinq;

namespace BattleLogic.Players
{
  public class AbilitiesRule : FitnessSelectionRule
  {
    public override IEnumerable<PlayerAction> Filter(IEnumerable<PlayerAction> actions)
    {
      return actions.Where(action => action.IsAbilityAction());
    }

    /// <summary>
    /// A move-then-ability sequence is scored as if cast from the move's destination, because the
    /// unit stands there when the ability fires. A bare ability is scored from the caster's current
    /// tile. A sequence of any other shape throws HeroGameModelException, and any other action
    /// scores 0.
    /// </summary>
    public override float? Fitness(PlayerAction action, HeroBattleState state)
    {
      var sequence = action as SequenceAction;
      if (sequence != null)
      {
        if (sequence.Actions.Length == 2)
        {
          var moveAction = sequence.Actions[0] as MoveAction;
          if (moveAction != null)
          {
            float attackerFitness = 0f;
            var abilityAction = (sequence.Actions[1] as AbilityAction);
            var move = (sequence.Actions[0] as MoveAction);
            attackerFitness = AbilityActionFitness(abilityAction, move.To, state);
            return attackerFitness;
          }
          throw new HeroGameModelException(string.Format("Unknown fitness for action: '{0}'", action));
        }
        throw new HeroGameModelException(string.Format("Unknown fitness for action: '{0}'", action));
      }
      var attack = action as AbilityAction;
      if (attack != null)
      {
        float fitness = AbilityActionFitness(action as AbilityAction, attack.Source.CurrentTile, state);
        return fitness;
      }
      return 0f;
    }

    /// <summary>
    /// Expects the inner action as [attack, move]. The attack's expected damage from castedFrom is
    /// charged to the pushed unit at its landing tile. advantage is what the target gains by being
    /// pushed. castAdvantage is how much better the target's tile is than castedFrom, with no unit
    /// considered. The push scores only when castAdvantage exceeds advantage, and the score is then
    /// the target tile's plain benefit; otherwise the result is null.
    /// </summary>
    private float? PushBackFitness(AbilityAction action, ITile castedFrom, Board board)
    {
      var move = action.Action.Actions[1] as MoveAction;
      var attackAction = action.Action.Actions[0] as AttackAction;
      int damage = attackAction.MyDamagePrediction(castedFrom).ExpectedValue();
      ITile target = move.Source.CurrentTile;
      ITile destination = move.To;
      float advantage = TerrainHelpers.TerrainAdvantage(target, destination, board, attackAction.Target, damage);
      float castAdvantage = TerrainHelpers.TerrainAdvantage(castedFrom, target, board);
      if (castAdvantage - advantage > 0)
      {
        return TerrainHelpers.BenefitOfPosition(target, board);
      }
      return null;
    }

    /// <summary>
    /// Each sub-action is taken as a fire effect. An occupied tile owned by the caster's owner
    /// counts as allied, any other occupied tile counts as enemy, and empty tiles are ignored. The
    /// score is enemies minus allies, but only when more than one enemy is hit and enemies
    /// outnumber allies; otherwise it is -100. For example, 3 enemies and 1 ally give 2, while 1
    /// enemy and 0 allies give -100.
    /// </summary>
    private float? RainOfFireFitness(AbilityAction action, ITile castedFrom, Board board)
    {
      int allieDam = 0, enemyDam = 0;
      var player = action.Source.Owner;
      foreach (AddFireEffectAction fireAction in action.Action.Actions)
      {
        TileObject destinationContent = fireAction.To.GetContent(board);
        if (destinationContent != null && destinationContent.Owner == player)
        {
          allieDam++;
        }
        else if (destinationContent != null && destinationContent.Owner != player)
        {
          enemyDam++;
        }
      }
      float mul = -100;
      if (enemyDam > 1 && enemyDam > allieDam)
      {
        mul = enemyDam - allieDam;
      }
      return mul;
    }

    /// <summary>
    /// Expects the inner action as [swap, attack]. Damage is predicted from the swap partner's
    /// tile, where the caster will stand. The ability scores only if that tile is worth more to the
    /// caster than the caster's old tile is worth to the damaged enemy. The score is then the swap
    /// tile's benefit for the enemy carrying that damage.
    /// </summary>
    private float? LanceDanceFitness(AbilityAction action, ITile castedFrom, Board board)
    {
      var swap = action.Action.Actions[0] as SwapAction;
      var attack = action.Action.Actions[1] as AttackAction;

      ITile swapDestination = swap.With.CurrentTile;
      ITile swapSource = swap.Source.CurrentTile;

      int damage = attack.MyDamagePrediction(swapDestination).ExpectedValue();
      TileObject allie = attack.Source;
      BaseUnit enemy = attack.Target;
      float originalAdvantage = TerrainHelpers.BenefitOfPosition(swapSource, board, enemy, damage);
      float destinationAdvantage =  TerrainHelpers.BenefitOfPosition(swapDestination, board, allie as BaseUnit);
      if (destinationAdvantage > originalAdvantage)
      {
        // advantage for attacker
        return TerrainHelpers.BenefitOfPosition(swapDestination, board, enemy, damage);
      }
      // advantage of enemy to attack
      return null;
    }

    /// <summary>
    /// Sums the expected damage of every prediction from castedFrom and multiplies it by 10, but
    /// only when the inner action has at least three steps. For example, predictions of 4 and 6
    /// give 100. With fewer steps the result is null, which falls back to -100.
    /// </summary>
    private float? NovaFitness(AbilityAction action, ITile castedFrom, Board board)
    {
      var predictions = action.Ability.AllDamagePredictionsOn(castedFrom, board);
      var sum = predictions.Select(keyValue => keyValue.Value.ExpectedValue()).Sum();
      if (action.Action.Actions.Length >= 3)
      {
        return sum * 10;
      }
      return null;
    }

    /// <summary>
    /// Returns null on every path, so Retribution falls back to the -100 default.
    /// </summary>
    private float? RetributionFitness(AbilityAction action, ITile castedFrom, Board board)
    {
      var attackAction = action.Action.Actions[0] as SpecificAttackAction;

      return null;
    }
    /// <summary>
    /// Only the first matching type branch runs. The -100 fallback is below the -1 starting benefit
    /// in FitnessSelectionRule.PlayStep, so an action scored this way is never chosen there.
    /// </summary>
    public float AbilityActionFitness(AbilityAction action, ITile castedFrom, HeroBattleState state)
    {
      if (action.Ability as PushBack != null)
      {
        float? fitness = PushBackFitness(action, castedFrom, state.Board);
        if (fitness.HasValue)
        {
          return fitness.Value;
        }
      }
      else if (action.Ability as LanceDance != null)
      {
        float? fitness = LanceDanceFitness(action, castedFrom, state.Board);
        if (fitness.HasValue)
        {
          return fitness.Value;
        }
      }
      else if (action.Ability as RainOfFire != null)
      {
        float? fitness = RainOfFireFitness(action, castedFrom, state.Board);
        if (fitness.HasValue)
        {
          return fitness.Value;
        }
      }
      else if (action.Ability as Nova != null)
      {
        float? fitness = NovaFitness(action, castedFrom, state.Board);
        if (fitness.HasValue)
        {
          return fitness.Value;
        }
      }
      else if (action.Ability as Retribution != null)
      {
        float? fitness = RetributionFitness(action, castedFrom, state.Board);
        if (fitness.HasValue)
        {
          return fitness.Value;
        }
      }
      return -100f;
    }
  }
}
