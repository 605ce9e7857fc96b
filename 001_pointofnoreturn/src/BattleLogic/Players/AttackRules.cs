/*
 * Scores default attacks through a pluggable IAttackFitness, which is DamageMaximizer.Instance
 * unless another one is supplied. Filter keeps only default attacks. Fitness rates a bare attack
 * from the attacker's current tile, or a move-then-attack sequence from the move's destination.
 */
using BattleLogic.Actions;
using BattleLogic.Effects;
using BattleLogic.Players.Exceptions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Utils;
using BattleLogic.Utils.Serialization;
using System;
using System.Collections.Generic;
using HeroLinq;

namespace BattleLogic.Players
{
  public class AttackRules : FitnessSelectionRule
  {
    private IAttackFitness fitnessFunction = null;

    public AttackRules()
    {
      fitnessFunction = DamageMaximizer.Instance;
    }

    public AttackRules(IAttackFitness fitnessFunction)
    {
      this.fitnessFunction = fitnessFunction;
    }

    public override IEnumerable<PlayerAction> Filter(IEnumerable<PlayerAction> actions)
    {
      return actions.Where(action => action.IsDefaultAttack());
    }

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
            var attackAction = (sequence.Actions[1] as AttackAction);
            var move = (sequence.Actions[0] as MoveAction);
            attackerFitness = fitnessFunction.Apply(attackAction, move.To, state);
            // For a move-then-attack, the move's own terrain gain for the moving unit is added to
            // the attack score. This gain is the destination benefit minus the start benefit, with
            // no damage assumed.
            attackerFitness += TerrainHelpers.TerrainAdvantage(move.Source.CurrentTile, move.To, state.Board,
              move.Source as BaseUnit, 0);
            return attackerFitness;
          }
          // A sequence of any other shape throws HeroGameModelException. Non-attack, non-sequence
          // actions score 0.
          throw new HeroGameModelException(String.Format("Unknown fitness for action: '{0}'", action));
        }
        throw new HeroGameModelException(String.Format("Unknown fitness for action: '{0}'", action));
      }
      var attack = action as AttackAction;
      if (attack != null)
      {
        float fitness = fitnessFunction.Apply(attack, attack.Source.CurrentTile, state);
        return fitness;
      }
      return 0f;
    }
  }
}
