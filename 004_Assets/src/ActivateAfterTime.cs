/*
 * Turns a GameObject on after a delay, either from a scene component that schedules the activation
 * each time it is enabled, or from code through ForObject. ForObject spawns a temporary helper
 * object whose coroutine waits, applies the requested active state, removes the helper and then
 * calls the optional callback.
 */
using UnityEngine;
using System;
using System.Collections;

public class ActivateAfterTime : MonoBehaviour
{
    public float TimeToWait;

    public GameObject ObjectToActivate;
   
    private void OnEnable()
    {
        // Each enable schedules a fresh call by method name, so toggling this object repeatedly
        // queues one activation per enable.
        Invoke("ActivateObject", TimeToWait);
    }

    private void ActivateObject()
    {
        ObjectToActivate.SetActive(true);
    }

    public static void ForObject(GameObject target, bool state, float timeToWait, Action callbackWhenStateChanged)
    {
        var go = new GameObject("ActivateAfterTime_for_" + target.name);
        var cpnt = go.AddComponent<ActivateAfterTimeFromCode>();
        cpnt.SetActive(target, state, timeToWait, callbackWhenStateChanged);
    }

    private class ActivateAfterTimeFromCode : MonoBehaviour
    {
        public void SetActive(GameObject target, bool state, float timeToWait, Action callbackWhenStateChanged)
        {
            StartCoroutine(ActivateTarget(target, state, timeToWait, callbackWhenStateChanged));
        }

        IEnumerator ActivateTarget(GameObject target, bool state, float timeToWait, Action callbackWhenStateChanged)
        {
            yield return new WaitForSeconds(timeToWait);
            target.SetActive(state);
            // Unity defers Destroy until the end of the frame, so the coroutine still reaches the
            // callback below.
            Destroy(gameObject);
            if (callbackWhenStateChanged != null)
            {
                callbackWhenStateChanged();
            }
        }
    }
}
