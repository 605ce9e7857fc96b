using UnityEngine;

namespace Alsanor.ThreadSafe.Unity3D
{
    /// <summary>
    /// The engine's data folders, readable from any thread once read on the main thread
    /// (the engine answers on the main thread only).
    /// </summary>
    public static class Paths
    {
        private static string _persistentDataPath;

        public static string PersistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Application.persistentDataPath;
                }
                return _persistentDataPath;
            }
        }

        /// <summary>
        /// Where the application keeps its own data: the persistent data folder.
        /// </summary>
        public static string ApplicationDataPath
        {
            get { return PersistentDataPath; }
        }
    }
}
