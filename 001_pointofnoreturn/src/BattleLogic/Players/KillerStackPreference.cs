/*
 * Doubles the DamageMaximizer score when the target is the given player's SimpleRanged unit with
 * the highest regiment score, as ranked by the given calculator.
 */
using BattleLogic.Actions;
using BattleLogic.Units;
using BattleLogic.Utils;
using HeroLinq;

namespace BattleLogic.Players
{
  public class KillerStackPreference : DamageMaximizer
  {
    private BaseHeroPlayer player;
    private RegimentScoreCalculator calculator;
    
    public KillerStackPreference(BaseHeroPlayer player, RegimentScoreCalculator calculator)
    {
      this.player = player;
      this.calculator = calculator;
    }

    public override float Apply(AttackAction action, Tiles.ITile from, HeroBattleState state)
    {
      float baseValue = base.Apply(action, from, state);
      // The ranking is recomputed on every call. It covers only player's SimpleRanged units, and
      // Last takes the top score.
      var target = player.Units.OfType<SimpleRanged>().OrderBy(
        unit => calculator.RegimentScore(unit.DamageSystem)).Last();
      if (target == action.Target)
      {
        return baseValue * 2;
      }
      return baseValue;
    }
  }
}
