/*
 * Static helpers that turn terrain into scores for the AI rules. BenefitOfPosition rates one tile,
 * optionally for a unit carrying damage. TerrainAdvantage is the difference between two such
 * ratings. The closeness and position helpers add distance to the nearest enemy unit when scoring
 * moves.
 */
using System;
using HeroLinq;
using BattleLogic.Actions;
using BattleLogic.Effects;
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic.Players
{
  public static class TerrainHelpers
  {
    /// <summary>
    /// Nearest-enemy distance beyond which PositionAdvantage leaves terrain out.
    /// </summary>
    private const int MIN_DISTANCE_THRESHOLD = 4;

    public static float TerrainAdvantage(ITile from, ITile to, Board board, BaseUnit target = null, int accumDamage = 0)
    {
      // The start tile is scored with no damage and the destination with accumDamage, so village
      // healing need appears only on the destination side.
      float source = BenefitOfPosition(from, board, target, 0);
      float destination = BenefitOfPosition(to, board, target, accumDamage);
      return destination - source;
    }

    public static float BenefitOfClosenessToEnemy(BaseHeroPlayer player, ITile currentTile, HeroBattleState state)
    {
      // 100 marks that no enemy unit was found. Otherwise the result is 10 minus the smallest
      // board distance, so a nearest enemy 3 away gives 7.
      float minDist = 100;
      BaseHeroPlayer enemy = state.Players.First(p => p != player);
      foreach (BaseUnit enemyUnit in enemy.Units)
      {
        int currDist = state.Board.FloydDistanceBetween(enemyUnit.CurrentTile, currentTile);
        minDist = Math.Min(minDist, currDist);
      }
      if (minDist < 100)
      {
        return 10f - minDist;
      }
      return 0f;
    }

    public static float PositionAdvantage(BaseHeroPlayer player, MoveAction action, HeroBattleState state)
    {
      float proximity = BenefitOfClosenessToEnemy(player, action.To, state);
      // -proximity + 10 recovers the nearest distance, or 10 when there is no enemy unit. For
      // example, distance 6 returns 4 alone, while distance 2 returns 8 plus the terrain gain.
      if (-proximity + 10f > MIN_DISTANCE_THRESHOLD)
      {
        return proximity;
      }
      float terrain = TerrainAdvantage(action.Source.CurrentTile, action.To, state.Board);
      return proximity + terrain;
    }

    public static bool IsPositionBetter(ITile enemyPosition, ITile attackerSource)
    {
      return enemyPosition.IsForest() ||
             enemyPosition as VillageTile != null ||
             enemyPosition as BridgeTile != null ||
             enemyPosition as TowerTile != null ||
             (enemyPosition.Height > attackerSource.Height);
    }

    /// <summary>
    /// Checks run in order, so a burning forest scores as forest. Forest is worth 10 plus height, a
    /// village is scored by healing, and a bridge is worth 3 plus height. A tower is worth 5 with
    /// no unit, 5 plus height for a unit that is not long-ranged, and 20 plus height for a
    /// long-ranged one. A burning tile is worth height minus 2, and anything else is worth its
    /// height.
    /// </summary>
    public static float BenefitOfPosition(ITile tile, Board board, BaseUnit from = null, int accumDamage = 0)
    {
      if (tile.IsForest())
      {
        return 10 + tile.Height;
      }
      if (tile as VillageTile != null)
      {
        return BenefitOfVillage(tile as VillageTile, board, from, accumDamage);
      }
      if (tile as BridgeTile != null)
      {
        return 3 + tile.Height;
      }
      if (tile as TowerTile != null)
      {
        if (from == null)
        {
          return 5f;
        }
        return ((from as SimpleRanged).IsLongRanged() ? 20 : 5) + tile.Height;
      }
      if ((tile.TerrainEffects(board)).Any(effect => effect as FireEffect != null))
      {
        return -2 + tile.Height;
      }
      return tile.Height;
    }

    /// <summary>
    /// With a unit, the score is 10 times the amount by which the heal estimate exceeds the unit's
    /// HP after accumDamage, plus height. For example, estimate 30, HP 25 and damage 10 give 150
    /// plus height. Without a unit, only the height counts.
    /// </summary>
    public static float BenefitOfVillage(VillageTile tile, Board board, BaseUnit from = null, int accumDamage = 0)
    {
      if (from != null)
      {
        int healEstimation = from.DamageSystem.HealEstimation(tile.VillageEffect.HealPercentage); 
        int healCount = healEstimation - (from.HP - accumDamage);
        return healCount * 10 + tile.Height;
      }
      return tile.Height;
    }

  }
}
