/*
 * Computes the XP a unit earns from a battle as the sum of a base share, a kill share and a damage
 * share. Each share is scaled by a gain-curve value, and the sum is multiplied by a bonus. Setup
 * must be called before CalculateXP, because it stores the battle-wide numbers the shares are
 * computed from.
 */
using System;
using System.Collections.Generic;

namespace BattleExtension.Formulas
{
    public class DefaultXPFormula : IXpFormula
    {
        #region setup

        public void Setup(Dictionary<UnitType, float> classFactors,
                          CostCurve gainFactors, 
                          bool useRegimentScoreBasedXpGain,
                          float baseModifier,
                          float killModifier,
                          float damageModifier,
                          int totalEnemyHP, 
                          int playerRegimentCount,
                          int enemyRegimentCount,
                          double enemyArmyScore)
        {
            _classFactors = classFactors;
            _gainFactors = gainFactors;
            _useRegimentScoreBasedXpGain = useRegimentScoreBasedXpGain;
            _baseModifier = baseModifier;
            _killModifier = killModifier;
            _damageModifier = damageModifier;
            _totalEnemyHP = totalEnemyHP;
            _playerCount = playerRegimentCount;
            _enemyCount = enemyRegimentCount;
            _enemyArmyScore = enemyArmyScore;
        }
        

        /// <summary>
        /// Replaces the bonus rather than stacking it: calling with 1.5 and then 2 leaves 2. The
        /// bonus defaults to 1.
        /// </summary>
        public void AddBonus(float multiplier)
        {
            _bonus = multiplier;
        }
        #endregion


        #region IXPFormula implementation

        public int CalculateXP(UnitType unitType, int killingBlows, int damageDealt, int stackSize, int fullStackSize)
        {
            // A stack above full size counts as full, so the ratio is at most 1.
            var remainingHealthRatio = Math.Min(stackSize / (double) fullStackSize, 1);

            float damageForMultiplyerCurve;

            // With score-based gain, the curve is read at the enemy army score truncated to an
            // int, so it is the same for every unit. Otherwise it is read at this unit's own
            // damage.
            if (_useRegimentScoreBasedXpGain)
            {
                damageForMultiplyerCurve = _gainFactors.Evaluate((int)_enemyArmyScore);
            }
            else
            {
                damageForMultiplyerCurve = _gainFactors.Evaluate(damageDealt);
            }

            // Example with a curve value of 2. Base modifier 0.5, enemy HP 1000, 4 player
            // regiments and a half-strength stack give ceil(0.5*2*1000/4*0.5) = 125. Kill modifier
            // 0.25 with 3 kills and 5 enemy regiments gives 300. Damage modifier 0.5 with 30
            // damage and class factor 1.5 gives 45. Each share is rounded up on its own.
            var baseGain = (int) Math.Ceiling(_baseModifier * damageForMultiplyerCurve * _totalEnemyHP / _playerCount * remainingHealthRatio);
            var killGain = (int) Math.Ceiling(_killModifier * damageForMultiplyerCurve * killingBlows * _totalEnemyHP / _enemyCount);
            // unitType must be in the class factor table, or the dictionary lookup throws.
            var damageGain = (int) Math.Ceiling(_damageModifier * damageForMultiplyerCurve * damageDealt * _classFactors[unitType]);

            var totalGain = baseGain + killGain + damageGain;

            // Math.Round rounds halves to even: 470 with bonus 1.5 gives 705, but 3 with bonus 1.5
            // (4.5) gives 4.
            var totalRounded = (int)Math.Round(totalGain * _bonus);

            return totalRounded;
        }
        #endregion

        #region Fields

        private Dictionary<UnitType, float> _classFactors;
        private CostCurve _gainFactors;
        private bool _useRegimentScoreBasedXpGain;

        private float _baseModifier;
        private float _killModifier;
        private float _damageModifier;
        
        private double _enemyArmyScore;

        private int _totalEnemyHP;
        private int _playerCount;
        private int _enemyCount;

        private float _bonus = 1.0f;
        #endregion
    }
}
