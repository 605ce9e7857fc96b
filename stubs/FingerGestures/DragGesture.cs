// Stand-in for DragGesture of the FingerGestures input library.
using UnityEngine;

public class DragGesture : ContinuousGesture
{
    /// <summary>how far the finger moved since the last event of this drag</summary>
    public Vector2 DeltaMove { get; internal set; }
}
