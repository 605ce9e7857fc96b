namespace BattleLogic
{
    /// <summary>
    /// A typed factor that the damage dealt is multiplied by
    /// </summary>
    public struct DamageMultiplier
    {
        private readonly DamagePartType type;
        private readonly double multiplier;

        /// <summary>
        /// Readonly fields fix each value once it is built. A default instance has multiplier 0.0.
        /// </summary>
        public DamageMultiplier(DamagePartType type, double multiplier)
        {
            this.type = type;
            this.multiplier = multiplier;
        }

        public DamagePartType Type
        {
            get { return type; }
        }

        public double Multiplier
        {
            get { return multiplier; }
        }
    }
}
