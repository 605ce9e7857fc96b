/*
 * Holds a unit's battle counters as public integers: damage dealt, kills, killing blows, hitpoints
 * and stack sizes.
 */
namespace BattleView.Units
{
    public class UnitStatistics
    {
        public int TotalDamageDealt;
        public int TotalUnitsKilled;
        public int TotalKillingBlows;

        public int InitialHitpoints;
        public int InitialStackSize;
        public int RecoveredStackSize;
        public int StackSizeLeft;

        public UnitStatistics ()
        {
        }
    }
}
