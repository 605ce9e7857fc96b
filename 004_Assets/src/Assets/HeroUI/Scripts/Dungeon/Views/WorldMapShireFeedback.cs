using System.Collections;
using UnityEngine;

// Sits on a shire's map mesh and lights the shire up for a moment when it is tapped or asks for attention.
public class WorldMapShireFeedback : MonoBehaviour
{
    private const string OVERBRIGHT = "_overbright";

    public float PulseDuration = 0.5f;
    public float Overbright = 0.5f;

    // a time of 0 or less pulses for the default duration
    public void PulseOverbrightOnShire(float timeToPulse)
    {
        StopAllCoroutines();
        StartCoroutine(Pulse(timeToPulse > 0f ? timeToPulse : PulseDuration));
    }

    private IEnumerator Pulse(float duration)
    {
        Material material = GetComponentInChildren<Renderer>().material;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            material.SetFloat(OVERBRIGHT, Overbright * Mathf.Sin(Mathf.PI * time / duration));
            yield return null;
        }
        material.SetFloat(OVERBRIGHT, 0f);
    }
}
