namespace BattleLogic.StatsModifiers {
    /// <summary>
    /// Sets the chance of a lightning hit jumping to another unit.
    /// </summary>
    public class LightningJumpChanceBuff : IStatsModifier {
        public string Name { get; private set; }
        public double Chance { get; private set; }

        public LightningJumpChanceBuff(string name, double chance) {
            Name = name;
            Chance = chance;
        }

        /// <summary>
        /// Sets the chance instead of adding to it, so when several apply, whichever is applied
        /// last decides.
        /// </summary>
        public IStats Affect(IStats stats) {
            var result = new Stats(stats);
            result.LightningJumpChance = Chance;
            return result;
        }
    }
}
