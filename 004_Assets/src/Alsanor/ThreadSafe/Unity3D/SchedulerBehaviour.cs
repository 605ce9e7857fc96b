using UnityEngine;

namespace Alsanor.ThreadSafe.Unity3D
{
    /// <summary>
    /// Runs, once a frame on the main thread, the work other threads gave the Scheduler for it.
    /// The boot scene holds it; it lives across scenes.
    /// </summary>
    public class SchedulerBehaviour : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            Scheduler.RunPending();
        }

        void Update()
        {
            Scheduler.RunPending();
        }
    }
}
