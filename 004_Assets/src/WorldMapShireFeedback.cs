using System.Collections;
using UnityEngine;

// Sits on a shire's map mesh and lights the shire up for a moment when it is tapped or asks for attention.
public class WorldMapShireFeedback : MonoBehaviour
{
    private const string OVERBRIGHT = "_overbright";
    private const float PULSE_TIME = 0.5f;
    private const float OVERBRIGHT_PEAK = 0.5f;

    // a time of 0 or less pulses for the default duration
    public void PulseOverbrightOnShire(float timeToPulse)
    {
        // Restarts rather than stacks, so a running pulse never writes the property alongside a
        // new one.
        StopAllCoroutines();
        StartCoroutine(Pulse(timeToPulse > 0f ? timeToPulse : PULSE_TIME));
    }

    private IEnumerator Pulse(float duration)
    {
        // Renderer.material gives this renderer its own material copy, so only this shire
        // brightens.
        Material material = GetComponentInChildren<Renderer>().material;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            // Half a sine wave, e.g. 0 at the start and the 0.5 peak at 0.25 s of a 0.5 s pulse.
            material.SetFloat(OVERBRIGHT, OVERBRIGHT_PEAK * Mathf.Sin(Mathf.PI * time / duration));
            yield return null;
        }
        // The loop ends before time reaches duration, so the glow is zeroed here.
        material.SetFloat(OVERBRIGHT, 0f);
    }
}
