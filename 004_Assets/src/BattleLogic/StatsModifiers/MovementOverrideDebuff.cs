namespace BattleLogic.StatsModifiers {
    /// <summary>
    /// Sets the movement points (0 locks the unit in place, 1 cripples it).
    /// </summary>
    public class MovementOverrideDebuff : IStatsModifier {
        public string Name { get; private set; }
        public int NewMovement { get; private set; }

        public MovementOverrideDebuff(string name, int newMovement) {
            Name = name;
            NewMovement = newMovement;
        }

        /// <summary>
        /// Drops earlier movement changes, but modifiers applied afterwards still count: an
        /// override to 0 followed by a +2 buff gives 2.
        /// </summary>
        public IStats Affect(IStats stats) {
            var result = new Stats(stats);
            result.Movement = NewMovement;
            return result;
        }
    }
}
