/*
 * Fades every child renderer whose material has _Color by cloning those materials in Awake and
 * rewriting their alpha. Fade starts a coroutine that waits, then maps elapsed time each frame to
 * 0..1, optionally reversed, shapes it through AlphaCurve and applies it. OnDestroy frees the
 * clones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeAnimator : MonoBehaviour
{
    private const string COLOR = "_Color";
    public AnimationCurve AlphaCurve;
    public float FadeDelay;
    public float Duration;
    public bool StartTransparent;
    /// <summary>
    /// Filled in Awake, so ChangeAlpha before Awake would hit a null list.
    /// </summary>
    private List<Material> _copies;

    public Coroutine Fade(Action onFinish = null, bool reverse = false)
    {
        return StartCoroutine(FadeEnum(FadeDelay, Duration, onFinish, reverse));
    }

    public Coroutine Fade(float delay, float time, Action onFinish = null, bool reverse = false)
    {
        return StartCoroutine(FadeEnum(delay, time, onFinish, reverse));
    }

    public void ChangeAlpha(float t)
    {
        for (int i = 0; i < _copies.Count; i++)
        {
            if (_copies[i] != null && _copies[i].HasProperty(COLOR))
            {
                Color color = _copies[i].color;
                // Without a curve t is used directly; curve output is clamped, so overshooting
                // keys still give alpha within 0..1.
                float alpha = AlphaCurve == null ? t : AlphaCurve.Evaluate(t);
                color.a = Mathf.Clamp01(alpha);
                _copies[i].SetColor(COLOR, color);
            }
        }
    }

    protected void Awake()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        _copies = new List<Material>();
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].sharedMaterial != null && renderers[i].sharedMaterial.HasProperty(COLOR))
            {
                // Cloning keeps alpha changes off the shared material asset that other renderers
                // may use.
                Material material = new Material(renderers[i].sharedMaterial);
                _copies.Add(material);
                renderers[i].sharedMaterial = material;
            }
        }
        if (StartTransparent)
        {
            ChangeAlpha(0f);
        }
    }
    protected void OnDestroy()
    {
        if (_copies != null)
        {
            for (int i = 0; i < _copies.Count; i++)
            {
                if (_copies[i] != null)
                {
                    Destroy(_copies[i]);
                }
            }
        }
        _copies = null;
    }

    private IEnumerator FadeEnum(float delay, float duration, Action onFinish, bool reverse)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        // With zero or negative duration no alpha is written and onFinish runs right after the
        // delay.
        if (duration > 0f)
        {
            float startTime = Time.time;
            float endTime = startTime + duration;
            while(Time.time < endTime)
            {
                // For duration 2 and 0.5 s elapsed, t is 0.25, or 0.75 when reversed; the loop
                // exits before t reaches 1.
                float t = (Time.time - startTime) / duration;
                ChangeAlpha(!reverse ? t : 1f - t);
                yield return null;
            }
        }
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
