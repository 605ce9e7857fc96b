using System;

namespace Alsanor.ThreadSafe
{
    /// <summary>
    /// The time, readable from any thread (the engine's time is for the main thread only).
    /// </summary>
    public static class Time
    {
        public static DateTime UtcNow()
        {
            return DateTime.UtcNow;
        }
    }
}
