namespace Alsanor.Lambda.Data
{
    /// <summary>
    /// The type with a single value: what a function returns when it is run only for its effect.
    /// </summary>
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }
}
