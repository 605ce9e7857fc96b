/*
 * Turns off critical hits by reporting zero chance and zero bonus, so a crit adds nothing to rolls
 * or averages.
 */
using System;

namespace BattleLogic
{
    [Serializable]
    public class NoCriticalModifier : StatsDecorator
    {
        public NoCriticalModifier(IStats internalStats) : base(internalStats)
        {
        }

        public override int CriticalHitBonusDamage
        {
            get
            {
                return 0;
            }
        }

        public override double CriticalHitChance
        {
            get
            {
                return 0.0;
            }
        }
    }
}
