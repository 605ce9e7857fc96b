/*
 * Keeps moves onto tiles whose Item is null and scores each by the terrain position advantage it
 * gives this player.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Players
{
    public class MovingRules : FitnessSelectionRule
    {
        private BaseHeroPlayer player;

        public MovingRules(BaseHeroPlayer player)
        {
            this.player = player;
        }

        public override IEnumerable<PlayerAction> Filter(IEnumerable<PlayerAction> actions, HeroBattleState state)
        {
            return actions.Where<PlayerAction>((PlayerAction x) => x is MoveAction && ((x as MoveAction).To.Item) == null);
        }

        public override float? Fitness(PlayerAction action, HeroBattleState state)
        {
            // Always returns a value, so every move Filter kept gets a score. The cast relies on
            // Filter having kept only MoveActions.
            return new float?(TerrainHelpers.PositionAdvantage(player, action as MoveAction, state));
        }
    }
}
