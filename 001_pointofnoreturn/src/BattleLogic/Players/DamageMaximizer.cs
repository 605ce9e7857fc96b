/*
 * Base attack score built from expected damage and attack distance. When the hit is expected to
 * reach the target's HP, the target's physical damage against the attacker is added as well.
 * Several preference scorers scale this result.
 */
using BattleLogic.Actions;
using BattleLogic.Coordinates;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Players
{
  public class DamageMaximizer : IAttackFitness
  {
    public static IAttackFitness Instance = new DamageMaximizer();

    public virtual float Apply(AttackAction action, ITile from, HeroBattleState state)
    {
      DamagePrediction damage = action.MyDamagePrediction(from);
      int expected = damage.ExpectedValue();
      int toCounterDamage = 0;
      // One less than the hex distance, so an adjacent attack adds 0.
      int distance = HexMath.Distance(from, action.Target.CurrentTile) - 1;

      if (expected >= action.Target.HP)
      {
        toCounterDamage = action.Target.DamageSystem.PhysicalDamageAgainst(action.Attacker.DamageSystem);
      }

      // For example, expected damage 12 on a target with 20 HP from 3 hexes away gives 12*10 + 2 =
      // 122.
      float result = ((expected + toCounterDamage) * 10) + distance;
      return result;
    }
  }
}
