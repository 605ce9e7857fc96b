namespace NamingConventions
{
    /// <summary>
    /// Whether a regiment fights at close quarters or from afar.
    /// </summary>
    public enum UnitRangeType
    {
        /// <summary>
        /// Declared first, so Melee is the value of an unset field.
        /// </summary>
        Melee,
        Ranged
    }
}
