/*
 * Moves the object frame by frame along a quadratic Bezier curve from origin to destination over
 * Duration seconds, then snaps it to the destination and calls onFinish.
 */
using System;
using System.Collections;
using UnityEngine;

// Moves its object on a quadratic Bezier arc from an origin to a destination (a cannon ball's flight).
public class BezierQuadCurveAnimator : MonoBehaviour
{
    public float Height = 2f;
    public float Duration = 1f;

    public void MoveOnBezierQuad(Vector3 origin, Vector3 destination, Action onFinish)
    {
        StartCoroutine(Move(origin, destination, onFinish));
    }

    private IEnumerator Move(Vector3 origin, Vector3 destination, Action onFinish)
    {
        // The curve peaks only half way to the control point, so a Height of 2 lifts the middle of
        // the arc just 1 above the midpoint.
        Vector3 control = (origin + destination) * 0.5f + Vector3.up * Height;
        for (float time = 0f; time < Duration; time += Time.deltaTime)
        {
            float t = time / Duration;
            transform.position = (1 - t) * (1 - t) * origin + 2 * (1 - t) * t * control + t * t * destination;
            yield return null;
        }
        transform.position = destination;
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
