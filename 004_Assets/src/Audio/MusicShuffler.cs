/*
 * On Start, asks the shared music controller for a random clip, and does nothing if no controller
 * exists.
 */
using UnityEngine;

namespace Audio
{
    public class MusicShuffler : MonoBehaviour
    {
        protected void Start()
        {
            if (MusicController.Instance != null)
            {
                MusicController.Instance.SwitchToRandom();
            }
        }
    }
}
