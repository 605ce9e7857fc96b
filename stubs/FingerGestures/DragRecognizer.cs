// Stand-in for DragRecognizer of the FingerGestures input library: a finger that moves beyond MoveTolerance
// drags: Started when it does, Updated on each further move, Ended when it leaves the screen.
using System.Collections.Generic;
using UnityEngine;

public class DragRecognizer : GestureRecognizer<DragGesture>
{
    DragGesture gesture;

    public DragRecognizer()
    {
        EventMessageName = "OnDrag";
    }

    internal override void OnFingerDown(FingerGestures.Finger finger)
    {
        // This stub tracks a single finger and starts a new gesture on every touch, unlike
        // FingerGestures, whose recognizers can take a required count of fingers.
        gesture = new DragGesture { StartPosition = finger.Position, Position = finger.Position, Fingers = new List<FingerGestures.Finger> { finger } };
        Gestures.Clear();
        Gestures.Add(gesture);
    }

    internal override void OnFingerMove(FingerGestures.Finger finger)
    {
        if (gesture == null)
            return;
        if (gesture.State == GestureRecognitionState.Started)
        {
            gesture.Phase = ContinuousGesturePhase.Updated;
        }
        else
        {
            if (Vector2.Distance(gesture.StartPosition, finger.Position) <= MoveTolerance)
                return;
            gesture.State = GestureRecognitionState.Started;
            gesture.Phase = ContinuousGesturePhase.Started;
        }
        gesture.DeltaMove = finger.Position - gesture.Position;
        gesture.Position = finger.Position;
        Raise(gesture);
    }

    internal override void OnFingerUp(FingerGestures.Finger finger)
    {
        if (gesture == null)
            return;
        if (gesture.State == GestureRecognitionState.Started)
        {
            gesture.State = GestureRecognitionState.Recognized;
            gesture.Phase = ContinuousGesturePhase.Ended;
            gesture.DeltaMove = Vector2.zero;
            Raise(gesture);
        }
        gesture = null;
    }
}
