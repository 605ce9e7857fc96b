using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Moves a unit along a Catmull-Rom curve through the centres of the tiles of its path, facing where it goes.
public class CatmullRomCurveAnimator : MonoBehaviour
{
    // root moves along the curve at speed (units a second); model turns to face the way (and the lookAt at the end).
    // samplesPerSegment points are taken on each segment; onAlmostDone is called when the last segment begins.
    public void AnimateOnCurve(Transform root, Transform model, Vector3[] points, Transform lookAt, float speed,
        int samplesPerSegment, int lastSegmentSamples, Action onAlmostDone, Action onFinish)
    {
        // The points are copied into a new list, so later changes to the caller's array do not
        // move the unit.
        StartCoroutine(Animate(root, model, new List<Vector3>(points), lookAt, speed, samplesPerSegment, onAlmostDone, onFinish));
    }

    private IEnumerator Animate(Transform root, Transform model, List<Vector3> points, Transform lookAt, float speed,
        int samplesPerSegment, Action onAlmostDone, Action onFinish)
    {
        var path = Sample(points, samplesPerSegment);
        // Index in path where the last segment starts. Path holds (n-1)*samplesPerSegment+1
        // points, so 3 points with 4 samples give 9, and the last segment starts at index 4.
        int lastSegmentStart = Math.Max(0, path.Count - 1 - samplesPerSegment);
        for (int i = 1; i < path.Count; i++)
        {
            // onAlmostDone fires once, before the first step of the last segment. With a single
            // point the loop never runs, so only onFinish is called.
            if (i == lastSegmentStart + 1 && onAlmostDone != null)
            {
                onAlmostDone();
            }
            Vector3 from = path[i - 1], to = path[i];
            float length = Vector3.Distance(from, to);
            // Zero-length steps keep the last facing, because LookRotation needs a non-zero
            // direction. y is dropped so the model turns only about the vertical axis.
            if (length > 0f && model != null)
            {
                model.rotation = Quaternion.LookRotation(new Vector3(to.x - from.x, 0f, to.z - from.z));
            }
            // t grows by the distance covered this frame. The step always ends exactly on to, even
            // when the last frame overshoots.
            for (float t = 0f; t < length; t += speed * Time.deltaTime)
            {
                root.position = Vector3.Lerp(from, to, t / length);
                yield return null;
            }
            root.position = to;
        }
        if (lookAt != null && model != null)
        {
            model.rotation = Quaternion.LookRotation(new Vector3(lookAt.position.x - root.position.x, 0f, lookAt.position.z - root.position.z));
        }
        if (onFinish != null)
        {
            onFinish();
        }
    }

    // The curve through the points, taken sampleRate times on each segment (the points themselves kept).
    public static List<Vector3> ResamplePoints(List<Vector3> points, float sampleRate)
    {
        // Fractional rates are truncated and anything below 1 becomes 1. For example, 2.7 gives 2.
        return Sample(points, Math.Max(1, (int)sampleRate));
    }

    private static List<Vector3> Sample(List<Vector3> points, int samplesPerSegment)
    {
        var result = new List<Vector3>();
        if (points.Count == 0)
        {
            return result;
        }
        result.Add(points[0]);
        for (int i = 0; i < points.Count - 1; i++)
        {
            // The end points are repeated as the outer control points, so the first and last
            // segments still have four.
            Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, points.Count - 1)];
            for (int s = 1; s <= samplesPerSegment; s++)
            {
                // s starts at 1, so a segment's start is not added twice. At s = samplesPerSegment
                // the point is p2 itself.
                result.Add(Point(p0, p1, p2, p3, s / (float)samplesPerSegment));
            }
        }
        return result;
    }

    private static Vector3 Point(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t, t3 = t2 * t;
        // Uniform Catmull-Rom: t = 0 gives p1 and t = 1 gives p2.
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
    }
}
