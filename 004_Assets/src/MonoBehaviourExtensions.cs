using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    // Starts the coroutine on the behaviour when its object is active (Unity refuses it on an inactive one).
    public static Coroutine StartCoroutineIfActiveOtherwiseNull(this MonoBehaviour behaviour, IEnumerator routine)
    {
        if (!behaviour.gameObject.activeInHierarchy)
        {
            // Callers get null and must not yield on it.
            return null;
        }
        return behaviour.StartCoroutine(routine);
    }

    /// <summary>
    /// Unlike the method above, this one does no activity check, and Unity refuses a coroutine on
    /// an inactive object. The wait uses scaled time, and the callback never runs if the object is
    /// disabled or destroyed first.
    /// </summary>
    public static void InvokeAfterTime(this MonoBehaviour behaviour, Action callback, float timeInSeconds)
    {
        behaviour.StartCoroutine(InvokeAfterTime(callback, timeInSeconds));
    }

    private static IEnumerator InvokeAfterTime(Action callback, float timeInSeconds)
    {
        yield return new WaitForSeconds(timeInSeconds);
        callback();
    }
}
