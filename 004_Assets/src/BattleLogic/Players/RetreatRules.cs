/*
 * Moves an endangered unit onto a village tile out of every enemy's reach. Filter keeps moves that
 * end on a VillageTile, dropping any village that some sequence action's first step moves to.
 * PlayStep takes the unit from the first remaining move. Only if that unit is not a Guardian and
 * has damage does it total the expected physical damage of the enemies in range. When the total
 * exceeds the unit's HP, it returns at most the first village move that is out of every enemy's
 * range; otherwise it returns nothing.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Players
{

    public class RetreatRules : IPlayingRule
    {
        private BaseHeroPlayer player;

        public RetreatRules(BaseHeroPlayer player)
        {
            this.player = player;
        }

        public IEnumerable<PlayerAction> PlayStep(IEnumerable<PlayerAction> actions, HeroBattleState state)
        {
            var possibleMoveActions = Filter(actions).ToArray();

            if (possibleMoveActions.Length > 0)
            {
                var unit = possibleMoveActions[0].Source as SimpleRanged;

                if (unit.DamageSystem.Class != UnitClass.Guardian && unit.DamageSystem.HasDamage)
                {
                    var enemyUnits = state.Players
                        .Where(x => x != player)
                        .SelectMany((BaseHeroPlayer player) => player.Units)
                        .OfType<SimpleRanged>()
                        .ToArray();

                    // Example: two enemies in range expecting 30 and 25 damage against 50 HP sum
                    // to 55 and trigger a retreat, but a sum equal to HP does not.
                    if (CanBeKilled(unit, enemyUnits))
                    {
                        return possibleMoveActions
                            .Where((MoveAction action) => CanEscape(action.To, enemyUnits))
                            .Take(1)
                            .OfType<PlayerAction>();
                    }
                }
            }

            return Enumerable.Empty<PlayerAction>();
        }

        private bool CanBeKilled(SimpleRanged unit, IEnumerable<SimpleRanged> enemies)
        {
            var unitTile = unit.CurrentTile;
            var enemiesCanKillUnit = enemies.Where((SimpleRanged enemy) => Coordinates.HexMath.Distance(unitTile, enemy.CurrentTile) <= enemy.Range);

            var damagePredictionSum = enemiesCanKillUnit.Select((SimpleRanged enemy) => enemy.PhysicalDamagePrediction(unit, unitTile)
                .ExpectedValue()).Sum();

            return damagePredictionSum > unit.HP;
        }

        private bool CanEscape(ITile destination, IEnumerable<SimpleRanged> enemies)
        {
            // The test is strictly beyond range, so a tile exactly Range hexes from an enemy still
            // counts as reachable. With no enemies, every tile counts as an escape.
            return enemies.All((SimpleRanged enemy) => Coordinates.HexMath.Distance(destination, enemy.CurrentTile) > enemy.Range);
        }

        public virtual IEnumerable<MoveAction> Filter(IEnumerable<PlayerAction> actions)
        {
            var attackVillageActions = actions.OfType<SequenceAction>();

            var attackVillagePositions = new HashSet<ITile>();

            foreach (var action in attackVillageActions)
            {
                // Only the first step of each sequence is checked, and only when that step is a
                // move to a village.
                var move = action.Actions[0] as MoveAction;
                if (move != null && move.To is VillageTile)
                {
                    attackVillagePositions.Add(move.To);
                }
            }

            return actions.OfType<MoveAction>().Where((MoveAction action) => action.To is VillageTile && !attackVillagePositions.Contains(action.To));

        }
    }
}
