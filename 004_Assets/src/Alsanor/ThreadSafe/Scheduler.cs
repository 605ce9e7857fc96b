using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Alsanor.ThreadSafe
{
    /// <summary>
    /// Moves work between the main thread (the one that runs the frames) and worker threads.
    /// Work for the main thread waits in a queue until the main thread runs it (see RunPending).
    /// </summary>
    public static class Scheduler
    {
        private static readonly ConcurrentQueue<Action> MainThreadQueue = new ConcurrentQueue<Action>();

        public static Thread MainThread { get; set; }

        public static bool IsOnMainThread
        {
            get { return MainThread == Thread.CurrentThread; }
        }

        public static void ExecuteOnMainThread(Action action)
        {
            if (IsOnMainThread)
            {
                action();
            }
            else
            {
                MainThreadQueue.Enqueue(action);
            }
        }

        /// <summary>
        /// Runs the function on the main thread and waits for its result.
        /// </summary>
        public static T ExecuteOnMainThread<T>(Func<T> function)
        {
            if (IsOnMainThread)
            {
                return function();
            }

            var result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim(false))
            {
                MainThreadQueue.Enqueue(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
            {
                throw error;
            }
            return result;
        }

        public static void StartOnWorkerThread(Action action)
        {
            ThreadPool.QueueUserWorkItem(state => action());
        }

        /// <summary>
        /// Runs the work queued for the main thread; called by the main thread once a frame.
        /// </summary>
        public static void RunPending()
        {
            MainThread = Thread.CurrentThread;
            Action action;
            while (MainThreadQueue.TryDequeue(out action))
            {
                action();
            }
        }
    }
}
