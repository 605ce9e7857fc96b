using UnityEngine;

namespace Alsanor.ThreadSafe.Unity3D
{
    /// <summary>
    /// Runs, once a frame on the main thread, the work other threads gave the Scheduler for it.
    /// It is made when the game loads and lives across scenes.
    /// </summary>
    public class SchedulerBehaviour : MonoBehaviour
    {
        [RuntimeInitializeOnLoadMethod]
        public static void Create()
        {
            var gameObject = new GameObject("Alsanor.ThreadSafe.Scheduler");
            DontDestroyOnLoad(gameObject);
            gameObject.AddComponent<SchedulerBehaviour>();
        }

        void Awake()
        {
            Scheduler.RunPending();
        }

        void Update()
        {
            Scheduler.RunPending();
        }
    }
}
