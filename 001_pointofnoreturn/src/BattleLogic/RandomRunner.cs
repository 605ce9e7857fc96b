/*
 * Runner that chooses actions at random from an injected Random. It picks one random unused unit.
 * It then picks a random offensive action if any exist, otherwise any action, and yields with the
 * first unit if that unit has none.
 */
using BattleLogic.Actions;
using HeroLinq;
using System;

namespace BattleLogic
{
    public class RandomRunner : HeroGameRunner
    {
        public RandomRunner(BaseHeroGame game, Random generator) : base(game)
        {
            Generator = generator;
        }
        
        public Random Generator { get; private set; }
        
        public override PlayerAction GetPlayerAction(BaseHeroPlayer player)
        {
            // If the player has no unused units, RandomElement draws Next(0, 0) = 0 on an empty
            // array, which throws.
            var units = player.UnusedUnits().ToArray();
            var unit = RandomElement(units);
            var allPossibleActions = unit.Actions(Game.CurrentState().Board).ToArray();
            var attackingActions = allPossibleActions.Where(action => action.IsOffensive()).ToArray();
            
            if (attackingActions.Length > 0)
            {
                return RandomElement(attackingActions);
            }
            
            if (allPossibleActions.Length > 0)
            {
                var result = RandomElement(allPossibleActions);
                
                return result;
            }
            
            return new YieldAction(units.First());
        }
        
        public A RandomElement<A>(A[] possibleActions)
        {
            // The upper bound of Next is exclusive, so every index from 0 to Length-1 can be
            // drawn.
            var next = Generator.Next(0, possibleActions.Length);
            return possibleActions[next];
        }
    }
}
