namespace BattleLogic.StatsModifiers {
    /// <summary>
    /// Multiplies the bonuses multiplier (the weight of the terrain and ability bonuses).
    /// </summary>
    public class MultiplyBonusesMultiplierBuff : IStatsModifier {
        public string Name { get; private set; }
        public double Multiplier { get; private set; }

        public MultiplyBonusesMultiplierBuff(string name, double multiplier) {
            Name = name;
            Multiplier = multiplier;
        }

        public IStats Affect(IStats stats) {
            var result = new Stats(stats);
            // Multiplies, so these stack: two buffs of 1.5 give 2.25 times the earlier value, and
            // 0 removes the bonuses' weight.
            result.BonusesMultiplier *= Multiplier;
            return result;
        }
    }
}
