/*
 * Affect returns a new Stats built from the given stats, with its critical hit chance replaced by
 * Chance.
 */
namespace BattleLogic.StatsModifiers {
    /// <summary>
    /// Sets the critical hit chance.
    /// </summary>
    public class CritHitChanceBuff : IStatsModifier {
        public string Name { get; private set; }
        public double Chance { get; private set; }

        public CritHitChanceBuff(string name, double chance) {
            Name = name;
            Chance = chance;
        }

        public IStats Affect(IStats stats) {
            var result = new Stats(stats);
            // This sets the chance rather than adding to it, so when buffs of this kind are
            // chained, the last one applied wins.
            result.CriticalHitChance = Chance;
            return result;
        }
    }
}
