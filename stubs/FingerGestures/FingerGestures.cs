// Stand-in for FingerGestures, the touch input library: the global touch filter, the registered gesture
// recognizers and the finger. There is no touch screen here: the host moves one finger with FingerDown,
// FingerMove and FingerUp (stand-in only; a tap is down and up at one place, a drag is down, moves, up,
// with frames run between them), and each active recognizer makes its gestures from that. A component, as in
// FingerGestures (the game finds it on its objects); its members are static.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public class Finger
    {
        public Vector2 Position { get; internal set; }
        public Vector2 PreviousPosition { get; internal set; }
    }

    /// <summary>asked when a finger touches down; a touch it answers false for is ignored</summary>
    public static Func<int, Vector2, bool> GlobalTouchFilter;

    static readonly List<GestureRecognizer> recognizers = new List<GestureRecognizer>();
    static readonly Finger finger = new Finger();
    static bool fingerDown;

    public static IEnumerable<GestureRecognizer> RegisteredGestureRecognizers
    {
        get { return recognizers; }
    }

    internal static void Register(GestureRecognizer recognizer)
    {
        recognizers.Add(recognizer);
    }

    internal static void Unregister(GestureRecognizer recognizer)
    {
        recognizers.Remove(recognizer);
    }

    /// <summary>stand-in only: the host's finger touches the screen at position</summary>
    public static void FingerDown(Vector2 position)
    {
        if (GlobalTouchFilter != null && !GlobalTouchFilter(0, position))
            return;
        fingerDown = true;
        finger.Position = position;
        finger.PreviousPosition = position;
        foreach (var recognizer in recognizers.ToArray())
            recognizer.OnFingerDown(finger);
    }

    /// <summary>stand-in only: the host's finger, still down, moves to position</summary>
    public static void FingerMove(Vector2 position)
    {
        if (!fingerDown)
            return;
        finger.PreviousPosition = finger.Position;
        finger.Position = position;
        foreach (var recognizer in recognizers.ToArray())
            recognizer.OnFingerMove(finger);
    }

    /// <summary>stand-in only: the host's finger leaves the screen</summary>
    public static void FingerUp()
    {
        if (!fingerDown)
            return;
        fingerDown = false;
        finger.PreviousPosition = finger.Position;
        foreach (var recognizer in recognizers.ToArray())
            recognizer.OnFingerUp(finger);
    }
}
