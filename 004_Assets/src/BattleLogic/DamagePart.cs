namespace BattleLogic
{
    /// <summary>
    /// A single typed share of the damage dealt
    /// </summary>
    public struct DamagePart
    {
        /// <summary>
        /// Being a struct, a default DamagePart has Amount 0; UnitAttackedEvent relies on this for
        /// missing parts.
        /// </summary>
        private readonly DamagePartType type;
        private int amount;

        public DamagePart(DamagePartType type, int amount)
        {
            this.type = type;
            this.amount = amount;
        }

        public DamagePartType Type
        {
            get { return type; }
        }

        public int Amount
        {
            get { return amount; }
        }
    }
}
