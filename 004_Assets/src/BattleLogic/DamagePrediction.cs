/*
 * Carries a predicted damage range for one attack, together with average crit and lightning extras
 * and the damage type, and combines them into one expected figure.
 */
using System.Collections.Generic;

namespace BattleLogic
{
    public class DamagePrediction
    {
        public DamagePrediction(int min, int max, int avgCrit, int avgLightning, DamageType damageType)
        {
            Min = min;
            Max = max;
            AvgCrit = avgCrit;
            AvgLightning = avgLightning;
            DamageType = damageType;
        }

        /// <summary>
        /// Shared instance whose properties have public setters, so a change made through it is
        /// seen by every user.
        /// </summary>
        public static DamagePrediction Zero = new DamagePrediction(0, 0, 0, 0, DamageType.Physical);

        public int Min { get; set; }
        public int Max { get; set; }
        public int AvgCrit { get; set; }
        public int AvgLightning { get; set; }
        public DamageType DamageType { get; set; }
        public List<DamagePart> MinDamageParts { get; set; }
        public List<DamagePart> MaxDamageParts { get; set; }

        public int ExpectedValue()
        {
            // Integer midpoint plus the averages: Min 10, Max 15, AvgCrit 3 and AvgLightning 2
            // give 12 + 3 + 2 = 17.
            return (Min + Max) / 2 + AvgCrit + AvgLightning;
        }
    }
}
