// Stand-in for TapRecognizer of the FingerGestures input library: recognizes RequiredTaps taps in a row,
// each a finger down and up within MoveTolerance, at most MaxDelayBetweenTaps seconds apart.
using System.Collections.Generic;
using UnityEngine;

public class TapRecognizer : GestureRecognizer<TapGesture>
{
    public int RequiredTaps = 1;
    public float MaxDelayBetweenTaps = 0.25f;

    float lastTapTime;

    public TapRecognizer()
    {
        EventMessageName = "OnTap";
    }

    internal override void OnFingerDown(FingerGestures.Finger finger)
    {
        TapGesture gesture = Gestures.Count > 0 ? Gestures[0] : null;
        bool goesOn = gesture != null && gesture.State == GestureRecognitionState.Started && Time.time - lastTapTime <= MaxDelayBetweenTaps;
        if (!goesOn)
        {
            gesture = new TapGesture { StartPosition = finger.Position, Fingers = new List<FingerGestures.Finger> { finger } };
            Gestures.Clear();
            Gestures.Add(gesture);
        }
        gesture.Position = finger.Position;
        gesture.State = GestureRecognitionState.Started;
    }

    internal override void OnFingerUp(FingerGestures.Finger finger)
    {
        if (Gestures.Count == 0)
            return;
        TapGesture gesture = Gestures[0];
        if (gesture.State != GestureRecognitionState.Started)
            return;
        if (Vector2.Distance(gesture.Position, finger.Position) > MoveTolerance)
        {
            gesture.State = GestureRecognitionState.Failed;
            return;
        }
        gesture.Taps++;
        lastTapTime = Time.time;
        if (gesture.Taps == RequiredTaps)
        {
            gesture.State = GestureRecognitionState.Recognized;
            Raise(gesture);
        }
    }
}
