// Stand-in for Gesture, ContinuousGesture, GestureRecognitionState and ContinuousGesturePhase of the
// FingerGestures input library: what a recognizer hands to its listeners.
using System.Collections.Generic;
using UnityEngine;

public enum GestureRecognitionState
{
    Ready,
    Started,
    Failed,
    Recognized
}

public enum ContinuousGesturePhase
{
    Started,
    Updated,
    Ended
}

public abstract class Gesture
{
    public Vector2 Position { get; internal set; }
    public Vector2 StartPosition { get; internal set; }
    public GestureRecognitionState State { get; set; }

    /// <summary>the object under the finger; none here, as the stand-in has no screen raycaster</summary>
    public GameObject Selection { get; internal set; }

    public List<FingerGestures.Finger> Fingers { get; internal set; }
}

public abstract class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; internal set; }
}
