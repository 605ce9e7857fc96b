namespace BattleInfoText.Viewers
{
    using System.Collections;
    using UnityEngine;

    // Shows one battle info text: it rises from the followed object for its display time (shorter when sped up).
    public class BITViewer : MonoBehaviour
    {
        public float DisplayTime = 1.0f;
        public float SpeedupFactor = 4.0f;

        private bool _speedup;

        public void Speedup()
        {
            _speedup = true;
        }

        /// <summary>
        /// Coroutine: it activates the object and moves it to the followed transform each frame
        /// until DisplayTime has counted up. A destroyed follow compares equal to null, so tracking
        /// stops.
        /// </summary>
        public IEnumerator DisplayAnimation(Transform follow, bool speedup)
        {
            // Speedup is sticky: once set by Speedup() or by the argument, it is never cleared.
            _speedup = _speedup || speedup;
            gameObject.SetActive(true);
            float shown = 0f;
            while (shown < DisplayTime)
            {
                if (follow != null)
                {
                    transform.position = follow.position;
                }
                // Sped up, a 1.0 s display at factor 4 ends after about 0.25 s.
                shown += _speedup ? Time.deltaTime * SpeedupFactor : Time.deltaTime;
                yield return null;
            }
        }
    }
}
