/*
 * Scores a regiment by comparing its current stats with the base stats of its class. The result is
 * then scaled by a per-class ability factor and by the number of units left.
 */
using System;

namespace BattleLogic.Utils
{
    public class RegimentScoreCalculator
    {
        private IAbilityFactorProvider abilityFactor;
        private IBaseClassStatProvider baseClassStats;

        public RegimentScoreCalculator(IAbilityFactorProvider abilityFactorProvider, IBaseClassStatProvider baseStatsProvider)
        {
            abilityFactor = abilityFactorProvider;
            baseClassStats = baseStatsProvider;
        }

        /// <summary>
        /// Sums six ratios of current stat to base stat, so an unchanged unit scores 5 plus
        /// 1/stackSize. Only the critical-hit term is divided by stackSize.
        /// </summary>
        public static float StatsFactor(IStats nakedUnit, IStats current, int stackSize)
        {
            float res = 0;
            res += StatRatio(nakedUnit, current, stat => ((float)stat.Resist));
            
            res += StatRatio(nakedUnit, current, stat => ((float)stat.Defense));
            res += StatRatio(nakedUnit, current, stat => ((float)stat.HP));
            res += StatRatio(nakedUnit, current, stat => ((float)stat.Attack));
            // The cast happens before halving, so a minimum of 3 and a maximum of 4 give 3.5, not
            // 3.
            res += StatRatio(nakedUnit, current, stat => ((float)(stat.DamageMax + stat.DamageMin)/2));
            res += StatRatio(nakedUnit, current, stat => ((float)stat.CriticalHitBonusDamage * (float)stat.CriticalHitChance))/stackSize;
            return res;
        }

        private static float StatRatio(IStats nakedUnit, IStats currentUnit, Func<IStats, float> statExtractor)
        {
            // This is float division, so a zero base stat gives infinity or NaN instead of
            // throwing an exception.
            return statExtractor(currentUnit) / statExtractor(nakedUnit);
        }

        public float RegimentScore(DamageSystem unitDamageSystem)
        {
            var baseStats = baseClassStats.StatsFor(unitDamageSystem.Class);
            var statFactor = StatsFactor(baseStats, unitDamageSystem.UnitStats,unitDamageSystem.UnitsLeft);
            // For example, an unchanged stack of 4 has a stat factor of 5.25, and with an ability
            // factor of 2 it scores 5.25 * 2 * 4 = 42.
            return statFactor * abilityFactor.AbilityFactor(unitDamageSystem.Class)*unitDamageSystem.UnitsLeft;
        }

    }
}
