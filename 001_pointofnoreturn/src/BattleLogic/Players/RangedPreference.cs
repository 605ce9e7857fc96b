/*
 * Doubles the DamageMaximizer score when the target, taken as SimpleRanged, is long-ranged. This
 * makes long-range targets preferred.
 */
using BattleLogic.Actions;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Players
{
  public class RangedPreference : DamageMaximizer
  {
    public RangedPreference()
    {
    }

    public override float Apply(AttackAction action, Tiles.ITile from, HeroBattleState state)
    {
      float baseValue = base.Apply(action, from, state);
      var ranged = action.Target as SimpleRanged;
      if (ranged.IsLongRanged())
      {
        return baseValue * 2;
      }
      return baseValue;
    }
  }
}
