/*
 * Takes the DamageMaximizer score and doubles it when the target's damage-system class equals the
 * class given to the constructor. This makes targets of that class preferred.
 */
using BattleLogic.Actions;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Players
{
  public class ClassPreference : DamageMaximizer
  {
    private UnitClass klass;
    
    public ClassPreference(UnitClass klass)
    {
      this.klass = klass;
    }

    public override float Apply(AttackAction action, Tiles.ITile from, HeroBattleState state)
    {
      float baseValue = base.Apply(action, from, state);
      if (action.Target.DamageSystem.Class == klass)
      {
        return baseValue * 2; 
      }
      return baseValue;
    }
  }
}
