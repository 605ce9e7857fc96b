/*
 * Affect returns a new Stats built from the given stats, with Bonus movement points added.
 */
namespace BattleLogic.StatsModifiers {
    /// <summary>
    /// Adds movement points.
    /// </summary>
    public class MovementIncreasedBuff : IStatsModifier {
        public string Name { get; private set; }
        public int Bonus { get; private set; }

        public MovementIncreasedBuff(string name, int bonus) {
            Name = name;
            Bonus = bonus;
        }

        public IStats Affect(IStats stats) {
            var result = new Stats(stats);
            // This adds rather than sets, so two buffs with a bonus of 1 on movement 3 give 5.
            result.Movement += Bonus;
            return result;
        }
    }
}
