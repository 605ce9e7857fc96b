// Stand-in for GestureRecognizer of the FingerGestures input library: a component that, while active and
// enabled, makes gestures from the finger, and hands each one it recognizes to its OnGesture listeners and,
// as the message EventMessageName, to its own object.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
    public string EventMessageName;

    /// <summary>how far, in pixels, a finger may move and still tap</summary>
    public float MoveTolerance = 10f;

    void OnEnable()
    {
        FingerGestures.Register(this);
    }

    void OnDisable()
    {
        FingerGestures.Unregister(this);
    }

    internal virtual void OnFingerDown(FingerGestures.Finger finger)
    {
    }

    internal virtual void OnFingerMove(FingerGestures.Finger finger)
    {
    }

    internal virtual void OnFingerUp(FingerGestures.Finger finger)
    {
    }
}

public abstract class GestureRecognizer<T> : GestureRecognizer where T : Gesture
{
    public event Action<T> OnGesture;

    readonly List<T> gestures = new List<T>();

    /// <summary>the gestures in the making or last made</summary>
    public List<T> Gestures
    {
        get { return gestures; }
    }

    protected void Raise(T gesture)
    {
        if (OnGesture != null)
            OnGesture(gesture);
        gameObject.SendMessage(EventMessageName, gesture, SendMessageOptions.DontRequireReceiver);
    }
}
