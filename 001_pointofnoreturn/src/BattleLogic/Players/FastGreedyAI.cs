/*
 * Chains rules with OrElse in this order: retreat, the shared ability rule, the given attack
 * rules, its own moving rules, then yield. The parameterless constructor uses default AttackRules.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Players
{
  public class FastGreedyAI : RuleBasedAI
  {
    public MovingRules MovingRules = null;
    public AttackRules AttackRules = null;

    public FastGreedyAI(AttackRules attackRules) : base(null)
    {
      this.AttackRules = attackRules;
      this.MovingRules = new MovingRules(this);    
      rules = new RetreatRules(this).OrElse(AbilitiesUsage.OrElse(this.AttackRules.OrElse(this.MovingRules.OrElse(new YieldRule(this)))));
    }

    public FastGreedyAI() : this(new AttackRules())
    {
    }

    /// <summary>
    /// This one instance is shared by every FastGreedyAI and DamagePreventionAI, so its
    /// CurrentBenefit reflects whichever PlayStep ran last.
    /// </summary>
    public static AbilitiesRule AbilitiesUsage = new AbilitiesRule(); 
  }
}
