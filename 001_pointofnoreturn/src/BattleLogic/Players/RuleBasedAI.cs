/*
 * On each step, picks one unused unit at random with a seeded DetRNG, lists that unit's actions on
 * the board, and hands them to the rule to choose from. If no unit is unused, it returns an empty
 * sequence. Subclasses may set rules after base construction.
 */
using BattleLogic.Actions;
using BattleLogic.Players.MCTS;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Utils;
using System;
using System.Collections.Generic;
using HeroLinq;

namespace BattleLogic.Players
{
  public class RuleBasedAI : RandomizablePlayer
  {
    protected IPlayingRule rules = null;
    private Random random = null;
    public RuleBasedAI(IPlayingRule rules)
    {
      // Starts with seed 0, so choices repeat across runs unless SetSeed supplies another seed.
      random = new DetRNG(0);
      this.rules = rules;
    }

    public override IEnumerable<PlayerAction> PlayStep(HeroBattleState battle)
    {
      var readyUnits = UnusedUnits();
      if (readyUnits.Count() == 0)
        return Enumerable.Empty<PlayerAction>();
      var unit = readyUnits.ElementAt(random.Next(readyUnits.Count()));

      // Materialised into an array so the rule filters and scores a fixed list.
      var actions = unit.Actions(battle.Board).ToArray();

      return rules.PlayStep(actions, battle);
    }

    public override void SetSeed(int seed)
    {
      random = new DetRNG(seed);
    }
  }
}
