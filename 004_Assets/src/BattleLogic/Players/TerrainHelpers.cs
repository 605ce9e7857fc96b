using System;
using BattleLogic.Abilities;
using BattleLogic.Effects;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Players
{
    public static class TerrainHelpers
    {
        private const int MIN_DISTANCE_THRESHOLD = 4;

        /// <summary>
        /// Calculates the Terrain advantage of moving from one tile to another.
        /// A move, staying on a "good" spot has an advantage of 0.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <param name="board">The board of the game.</param>
        /// <param name="target">The Unit occupying the tile.</param>
        /// <param name="accumDamage">With negative sign, the accumulated amounte of damage taken by target.</param>
        public static float TerrainAdvantage(ITile from, ITile to, Board board, BaseUnit target, int accumDamage = 0)
        {
            // Only the destination is scored with the accumulated damage; the source tile uses 0.
            var previousTileValue = BenefitOfPosition(from, board, target, 0);
            var currentTileValue = BenefitOfPosition(to, board, target, accumDamage);

            return currentTileValue - previousTileValue;
        }

        public static float BenefitOfClosenessToEnemy(BaseHeroPlayer player, ITile currentTile, HeroBattleState state)
        {
            var distance = 100f;
            var enemyPlayer = state.Players.First(p => p != player);
            foreach (BaseUnit enemyUnit in enemyPlayer.Units)
            {
                var newDistance = state.Board.FloydDistanceBetween(enemyUnit.CurrentTile, currentTile);
                distance = Math.Min(distance, newDistance);
            }

            // 100 marks that no enemy unit was found. Otherwise, for example, a distance of 3
            // scores 7, and distances past 10 score negative.
            if (distance < 100f) {
                return 10.0f - distance;
            }

            return 0f;
        }

        public static float PositionAdvantage(BaseHeroPlayer player, Actions.MoveAction action, HeroBattleState state)
        {
            var enemyProximity = BenefitOfClosenessToEnemy(player, action.To, state);

            // With an enemy present, this is the nearest distance: 10 - proximity. Beyond 4 tiles,
            // terrain is ignored; with no enemies, proximity 0 gives 10 and only 0 is returned.
            if (-enemyProximity + 10f > MIN_DISTANCE_THRESHOLD) {
                return enemyProximity;
            }

            var terrainValue = TerrainAdvantage(action.Source.CurrentTile, action.To, state.Board, action.Source as BaseUnit);

            return enemyProximity + terrainValue;
        }

        /// <summary>
        /// Calculates the benefit of standing on a tile.
        /// Terrain counts.
        /// </summary>
        /// <returns>The more positive this value goes, the better the tile is.</returns>
        /// <param name="tile">The tile the unit is standing on.</param>
        /// <param name="board">The board.</param>
        /// <param name="from">The unit that could be standing on this tile</param>
        /// <param name="accumDamage">With negative sign, the accumulated amounte of damage taken by target.</param>
        public static float BenefitOfPosition(ITile tile, Board board, BaseUnit from, int accumDamage = 0)
        {
            if (tile.TileType == TileType.Forest)
                return 10 + tile.Height;

            if (tile.TileType == TileType.Village)
                return BenefitOfVillage(tile as VillageTile, board, from, accumDamage);

            if (tile.TileType == TileType.Bridge)
                return 3 + tile.Height;

            if (tile.TileType == TileType.Tower)
            {
                // Without a unit, a tower scores a flat 5 and its height is not added.
                if (from == null)
                    return 5;
                return ((from as SimpleRanged).IsLongRanged() ? 20 : 5) + tile.Height;
            }

            // The first adjacent allied unit with a healing ability decides the result, so later
            // neighbours and fire are not looked at.
            var neighbors = tile.Neighbors();
            for (var i = 0; i < neighbors.Count; ++i)
            {
                var neighbor = neighbors[i].GetContent(board) as BaseUnit;
                if (neighbor != null)
                {
                    var healingPresence = neighbor.PassiveAbilities.Find(ab => ab is HealingPresence) as HealingPresence;
                    var treeHealing = neighbor.PassiveAbilities.Find(ab => ab is TreeHealAbility) as TreeHealAbility;

                    if (from != null && from != neighbor && neighbor.Owner == from.Owner && (healingPresence != null || treeHealing != null))
                    {
                        double healBonus = 0;
                        if (healingPresence != null) {
                            healBonus = healingPresence.HealPercentage;
                        }

                        // When a unit has both abilities, the tree bonus replaces the healing
                        // percentage.
                        if (treeHealing != null) {
                            healBonus = treeHealing.HealBonus;
                        }

                        return BenefitOfHealing(neighbors[i], from, accumDamage, healBonus);
                    }
                }
            }

            // Fire is checked only for tiles not handled above.
            if (tile.TerrainEffects(board).Any(effect => effect is FireEffect))
                return -2 + tile.Height;

            return tile.Height;
        }

        public static float BenefitOfHealing(ITile tile, BaseUnit from = null, int accumDamage = 0, double healBonus = 0.0)
        {
            if (from != null)
            {
                var hp = from.DamageSystem.HealEstimation(healBonus);
                // Estimated HP after healing minus HP less accumDamage, scaled by 10. For example,
                // an estimate of 12, HP 10, accumDamage 0 and height 1 gives 21.
                var multiplicator = hp - (from.HP - accumDamage);
                return multiplicator * 10f + (float)tile.Height;
            }
            else
                return tile.Height;
        }

        public static float BenefitOfVillage(VillageTile tile, Board board, BaseUnit from = null, int accumDamage = 0)
        {
            return BenefitOfHealing(tile, from, accumDamage, tile.VillageEffect.HealPercentage);
        }
    }
}
