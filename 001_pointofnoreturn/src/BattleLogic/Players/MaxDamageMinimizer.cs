/*
 * Ignores the attacking position. An attack on a SimpleRanged target is rated by the largest
 * expected damage that target could deal to any SimpleRanged unit of AI. Any other target scores
 * negative infinity. Higher scores therefore favour hitting whatever threatens AI's units most.
 */
using System;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Players
{
  public class MaxDamageMinimizer : IAttackFitness
  {
    public MaxDamageMinimizer(BaseHeroPlayer ai)
    {
      AI = ai;
    }

    public BaseHeroPlayer AI { get; set; }

    public virtual float Apply(AttackAction action, ITile from, HeroBattleState state)
    {
      SimpleRanged defender = action.Target as SimpleRanged;
      if (defender != null)
        return MaxDamage(defender);
      return float.NegativeInfinity;
    }

    private int MaxDamage(SimpleRanged attacker)
    {
      Func<DamageSystem, int> res = x => x.UnitStats.Resist;
      Func<DamageSystem, int> def = x => x.UnitStats.Defense;
      // The target's own attack type chooses the stat that opposes it: Resist against magical
      // attacks and Defense against physical ones.
      DamageType damageType = attacker.HasMagicalAttack() ? DamageType.Magical : DamageType.Physical;
      var defense = damageType == DamageType.Magical ? res : def;
      return AI.Units.OfType<SimpleRanged>()
        .Max(unit => attacker.DamageSystem.DamagePrediction(unit.DamageSystem, defense(unit.DamageSystem), damageType)
        .ExpectedValue());
    }
  }
}
