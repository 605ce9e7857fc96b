namespace OX.OX.Copyable
{
    /// <summary>
    /// An object that gives the deep copier the blank instance its copy is filled into,
    /// for objects that can't be made without their constructor.
    /// </summary>
    public interface Copyable
    {
        /// <summary>
        /// Return a new object, not this one, because the copy is filled into it.
        /// </summary>
        object CreateInstanceForCopy();
    }
}
