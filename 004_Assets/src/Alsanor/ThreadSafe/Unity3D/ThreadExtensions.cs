using System.Threading;

namespace Alsanor.ThreadSafe.Unity3D
{
    public static class ThreadExtensions
    {
        /// <summary>
        /// Whether the thread is the one that runs the engine's frames.
        /// </summary>
        public static bool IsMainThread(this Thread thread)
        {
            return thread == Scheduler.MainThread;
        }
    }
}
