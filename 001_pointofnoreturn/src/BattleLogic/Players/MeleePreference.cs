/*
 * Doubles the DamageMaximizer score when the target, taken as SimpleRanged, is not long-ranged.
 * This makes short-range targets preferred.
 */
using BattleLogic.Actions;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Players
{
  public class MeleePreference : DamageMaximizer
  {
    public MeleePreference()
    {
    }

    public override float Apply(AttackAction action, Tiles.ITile from, HeroBattleState state)
    {
      float baseValue = base.Apply(action, from, state);
      var melee = action.Target as SimpleRanged;
      if (!melee.IsLongRanged())
      {
        return baseValue * 2;
      }
      return baseValue;
    }
  }
}
