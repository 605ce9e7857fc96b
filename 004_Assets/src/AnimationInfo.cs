using System;
using System.Collections;
using UnityEngine;

// An animation clip to play on a legacy Animation, and how fast.
[Serializable]
public class AnimationInfo
{
    public AnimationClip Clip;
    /// <summary>
    /// Playback rate; 1 is normal speed.
    /// </summary>
    public float Speed = 1f;
}

public static class AnimationInfoExtensions
{
    // Plays the clip and calls onFinish when it has played; returns its length in seconds.
    public static float Play(this Animation animation, AnimationInfo info, Action onFinish)
    {
        float length = 0f;
        // With no clip, onFinish is still called, after a length of zero.
        if (info != null && info.Clip != null)
        {
            // Added under its own name so its state can be found by that name.
            animation.AddClip(info.Clip, info.Clip.name);
            animation.Play(info.Clip.name);
            animation[info.Clip.name].speed = info.Speed;
            // Real length at this speed: a 2 s clip at speed 2 lasts 1 s; a speed of zero or below
            // counts as 1.
            length = info.Clip.length / (info.Speed > 0f ? info.Speed : 1f);
        }
        if (onFinish != null)
        {
            // One runner per object, reused by later calls.
            var runner = animation.GetComponent<AnimationInfoRunner>();
            if (runner == null)
                runner = animation.gameObject.AddComponent<AnimationInfoRunner>();
            // The coroutine runs on the animation's object, so destroying that object drops the
            // callback.
            runner.StartCoroutine(AnimationInfoRunner.After(length, onFinish));
        }
        return length;
    }
}

// Runs the coroutines that call an animation's onFinish.
public class AnimationInfoRunner : MonoBehaviour
{
    public static IEnumerator After(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
