/*
 * Picks an escape move for a ranged unit that the enemy could kill. Filter keeps plain moves onto
 * village tiles that are not also the first step of a sequence action. PlayStep takes the unit of
 * the first such move and sums the expected damage of every enemy SimpleRanged within range of it.
 * If that total exceeds the unit's HP, it returns the first candidate outside every enemy's range;
 * otherwise, or if no candidate escapes, it returns nothing.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.Units;
using BattleLogic.Coordinates;

namespace BattleLogic.Players
{
    public class RetreatRules : IPlayingRule
    {
        BaseHeroPlayer player = null;
        public RetreatRules(BaseHeroPlayer player)
        {
            this.player = player;
        }

        public IEnumerable<BattleLogic.Actions.PlayerAction> PlayStep(IEnumerable<BattleLogic.Actions.PlayerAction> actions,
            HeroBattleState state)
        {
            var fileredActions = Filter(actions).ToArray();
            if(fileredActions.Length > 0)
            {
                var unit = fileredActions[0].Source as SimpleRanged;
                // Guardians and units without damage never retreat under this rule.
                if(unit != null && unit.DamageSystem.Class != UnitClass.Guardian && unit.DamageSystem.HasDamage) {
                    var enemyUnits = state.Players.Where(x => x != this.player).SelectMany(player => player.Units)
                        .OfType<SimpleRanged>().ToArray();

                    if(unit != null && CanBeKilled(unit, enemyUnits)) {
                        var retreatAction = fileredActions.Where(action => CanEscape(action.To, enemyUnits)).Take(1).OfType<PlayerAction>();
                        return retreatAction;
                    }
                }
            }

            return Enumerable.Empty<PlayerAction>();
            
        }

        bool CanBeKilled(SimpleRanged unit, IEnumerable<SimpleRanged> enemies)
        {
            var unitTile = unit.CurrentTile;
            var range = enemies.Where(enemy => HexMath.Distance(unitTile, enemy.CurrentTile) <= enemy.Range);
            // Example: two enemies in range expecting 6 and 5 damage total 11, so a unit with 10
            // HP counts as killable; with 11 HP it does not, since the test is strictly greater.
            var totalDamage = range.Select(enemy => enemy.PhysicalDamagePrediction(unit, unitTile).ExpectedValue()).Sum();
            return totalDamage > unit.HP;
        }

        bool CanEscape(BattleLogic.Tiles.ITile destination, IEnumerable<SimpleRanged> enemies)
        {
            // Strictly beyond range: a tile exactly at an enemy's Range still counts as reachable.
            // With no enemies, every tile qualifies.
            return enemies.All(enemy => HexMath.Distance(destination, enemy.CurrentTile) > enemy.Range);
        }

        public virtual IEnumerable<MoveAction> Filter(IEnumerable<PlayerAction> actions)
        {
            var sequenceActions = actions.OfType<SequenceAction>();
            var attackVillagePositions = new HashSet<BattleLogic.Tiles.ITile>();

            // Only the first action of each sequence is checked, and a village destination
            // recorded here is excluded from the plain moves below.
            foreach(var action in sequenceActions) {
                var act = action.Actions[0] as MoveAction;
                if(act != null && act.To is BattleLogic.Tiles.VillageTile) {
                    attackVillagePositions.Add(act.To);
                }
            }

            var normalMoves = actions.OfType<MoveAction>().Where(action => 
                action.To is BattleLogic.Tiles.VillageTile && !attackVillagePositions.Contains(action.To)
            );
            return normalMoves;
        }
    }
}
