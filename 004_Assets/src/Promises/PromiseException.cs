namespace Promises
{
    /// <summary>
    /// Represents the possible states a promise can be.
    /// </summary>
    public enum PromiseState : byte
    {
        /// <summary>
        /// Byte-backed with explicit values; Unfulfilled is 0 and so the default state.
        /// </summary>
        Unfulfilled = 0,
        Failed = 1,
        Fulfilled = 2
    }
}
