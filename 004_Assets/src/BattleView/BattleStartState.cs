namespace BattleView
{
    // Whether the placed units let the battle start: not yet, yes, or with every unit the players may bring.
    public enum BattleStartState
    {
        /// <summary>
        /// Invalid is the first member, so it is the zero default.
        /// </summary>
        Invalid,
        Valid,
        Full
    }
}
