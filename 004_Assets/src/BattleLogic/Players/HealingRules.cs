/*
 * Scores move actions for an AI-controlled healing unit. Filter must run first: it rebuilds the
 * friendly and enemy lists and clears the per-tile score cache, then keeps only moves. Fitness
 * scores both the destination and the current tile and accepts the move only when the destination
 * scores higher. A tile's score is the summed distance to enemies plus a bonus for friendlies it
 * can heal from there or, failing that, for nearness to a hurt friendly.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Players
{
    public class HealingRules : FitnessSelectionRule
    {
        private List<SimpleRanged> enemies;
        private List<SimpleRanged> friendlies;
        private BaseHeroPlayer player;
        /// <summary>
        /// Tile scores are keyed by tile alone, so a score computed for one source unit is reused
        /// for any other until the next Filter clears the cache.
        /// </summary>
        private Dictionary<BattleLogic.Tiles.ITile, int> fitnessCache;

        public HealingRules(BaseHeroPlayer player)
        {
            this.player = player;
            enemies = new List<SimpleRanged>();
            friendlies = new List<SimpleRanged>();
            fitnessCache = new Dictionary<BattleLogic.Tiles.ITile, int>();
        }

        /// <summary>
        /// Sorts every unit of every player by ownership: units owned by this rule's player go to
        /// friendlies, and all others go to enemies.
        /// </summary>
        void RefreshEnemiesCache(HeroBattleState state)
        {
            enemies.Clear();
            friendlies.Clear();
            fitnessCache.Clear();

            foreach (var oneplayer in state.Players)
            {
                for (int i = 0; i < oneplayer.Units.Count; i++)
                {
                    var unit = oneplayer.Units[i];
                    if (unit.Owner == player)
                    {
                        friendlies.Add(unit as SimpleRanged);
                    }
                    else
                    {
                        enemies.Add(unit as SimpleRanged);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sum, not the minimum, of hex distances to all enemies. With enemies at 3 and
        /// 5 hexes the result is 8, and with no enemies it is 0.
        /// </summary>
        int DistToEnemies(BattleLogic.Tiles.ITile tile)
        {
            int dist = 0;
            for (int i = 0; i < enemies.Count; i++)
            {
                dist += Coordinates.HexMath.Distance(enemies[i].CurrentTile, tile);
            }
            return dist;
        }

        /// <summary>
        /// Returns the distance to a chosen hurt friendly other than source, or int.MaxValue when
        /// there is none. While the current pick is neither Archer nor Mage (the class starts as
        /// Guardian), any hurt Guardian or Mage replaces it whatever its distance. Once the pick is
        /// an Archer or Mage, only a nearer one replaces it. Example: a hurt Guardian at 6, then a
        /// hurt Mage at 9, then a hurt Archer at 4 give 6, then 9, then 4.
        /// </summary>
        int DistToClosestHurtFriendly(BaseUnit source, BattleLogic.Tiles.ITile tile)
        {
            int closest = int.MaxValue;
            var closestClass = UnitClass.Guardian;
            for (int i = 0; i < friendlies.Count; i++)
            {
                var friendly = friendlies[i];

                if (friendly != source)
                {
                    bool isLowerOrEqualTarget;
                    switch (closestClass)
                    {
                        case UnitClass.Archer:
                        case UnitClass.Mage:
                            isLowerOrEqualTarget = false;
                            break;
                        default:
                            isLowerOrEqualTarget = friendly.DamageSystem.Class == UnitClass.Guardian || friendly.DamageSystem.Class == UnitClass.Mage;
                            break;
                    }

                    bool isCloser = Coordinates.HexMath.Distance(friendly.CurrentTile, tile) < closest;

                    if (friendly.DamageSystem.HasDamage)
                    {
                        if (isLowerOrEqualTarget || isCloser)
                        {
                            closest = Coordinates.HexMath.Distance(friendly.CurrentTile, tile);
                            closestClass = friendly.DamageSystem.Class;
                        }
                    }
                }
            }
            return closest;
        }

        public override IEnumerable<PlayerAction> Filter(IEnumerable<PlayerAction> actions, HeroBattleState state)
        {
            RefreshEnemiesCache(state);
            return actions.OfType<MoveAction>().OfType<PlayerAction>();
        }

        /// <summary>
        /// Example: enemy distances summing to 12 plus a healable Mage and a healable Archer give
        /// 12 + 400 + 300 = 712. With nobody healable but a hurt friendly 5 hexes off, the score is
        /// 12 + 200 - 50 = 162; past 20 hexes that last term turns negative.
        /// </summary>
        public int fitnessOfPosition(BaseUnit source, BattleLogic.Tiles.ITile tile, HeroBattleState state)
        {
            if (!fitnessCache.ContainsKey(tile))
            {
                var dist = DistToEnemies(tile);
                var friendlies = HealAttackRules.HealableFriendliesAround(source, tile, state);
                if (friendlies != null && friendlies.Count > 0)
                {
                    for (int i = 0; i < friendlies.Count; i++)
                    {
                        if (friendlies[i].DamageSystem.Class == UnitClass.Mage || friendlies[i].DamageSystem.Class == UnitClass.Guardian)
                        {
                            dist += 400;
                        }
                        else
                        {
                            dist += 300;
                        }
                    }
                }
                else
                {
                    var distHurt = DistToClosestHurtFriendly(source, tile);
                    if (distHurt != int.MaxValue)
                    {
                        dist += 200 - distHurt * 10;
                    }
                }

                fitnessCache[tile] = dist;
            }
            return fitnessCache[tile];
        }

        /// <summary>
        /// Returns null for non-moves and for moves that do not strictly beat the current tile's
        /// score, so equal scores are rejected.
        /// </summary>
        public override float? Fitness(PlayerAction action, HeroBattleState state)
        {
            var move = action as MoveAction;
            if (move != null)
            {
                var fitnessOfAction = fitnessOfPosition(move.Source as BaseUnit, move.To, state);
                var fitnessOfCurrent = fitnessOfPosition(move.Source as BaseUnit, move.Source.CurrentTile, state);
                if (fitnessOfAction > fitnessOfCurrent)
                {
                    return fitnessOfAction;
                }
            }
            return null;
        }
    }

}
