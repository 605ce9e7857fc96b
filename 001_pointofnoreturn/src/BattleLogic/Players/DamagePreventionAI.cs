/*
 * Chains rules with OrElse in this order: the shared ability rule, attacks scored by
 * MaxDamageMinimizer for this player, moving rules, then a yield rule.
 */
using BattleLogic.Players;
using HeroLinq;

namespace BattleLogic.Players
{
  public class DamagePreventionAI : RuleBasedAI
  {
    public DamagePreventionAI() : base(null)
    {
      rules = FastGreedyAI.AbilitiesUsage.OrElse(new AttackRules(new MaxDamageMinimizer(this)).OrElse(new MovingRules(this).OrElse(new YieldRule(this))));
    }
  }
}
