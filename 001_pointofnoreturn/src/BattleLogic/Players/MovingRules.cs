/*
 * Offers only MoveAction candidates to the FitnessSelectionRule base and scores each with
 * TerrainHelpers.PositionAdvantage for this player.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;

namespace BattleLogic.Players
{
    public class MovingRules : FitnessSelectionRule
    {
        BaseHeroPlayer player = null;
        public MovingRules(BaseHeroPlayer player)
        {
            this.player = player;
        }

        public override IEnumerable<PlayerAction> Filter(IEnumerable<PlayerAction> actions)
        {
            return actions.Where(x => x is MoveAction);
        }

        public override float? Fitness(PlayerAction action, HeroBattleState state)
        {
            return TerrainHelpers.PositionAdvantage(this.player, action as MoveAction, state);
        }
    }
}
