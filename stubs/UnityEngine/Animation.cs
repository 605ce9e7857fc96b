// Stands in for Unity's engine: animation (Animator, Animation, AnimationCurve, ParticleSystem). They hold what
// is set on them and play nothing; AnimationCurve evaluates for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int hash;

        public float normalizedTime { get; internal set; }

        public int shortNameHash
        {
            get { return hash; }
        }

        /// <summary>
        /// This is the same number as shortNameHash here, while in Unity the full path hash
        /// includes the layer name and differs from the short one.
        /// </summary>
        public int fullPathHash
        {
            get { return hash; }
        }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == hash;
        }
    }

    // Keeps the parameters and the state asked for; plays nothing.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        int stateHash;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public bool applyRootMotion { get; set; }

        // The controller's parameters: a stand-in controller declares none.
        public AnimatorControllerParameter[] parameters
        {
            get { return new AnimatorControllerParameter[0]; }
        }

        public float speed { get; set; } = 1f;

        public bool fireEvents { get; set; } = true;

        public bool isInitialized
        {
            get { return gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// This is not the hash Unity computes for a name, so hash numbers taken from Unity match
        /// nothing here; only hashes made by this method agree with each other.
        /// </summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = 17;
                foreach (char c in name)
                    hash = hash * 31 + c;
                return hash;
            }
        }

        T Get<T>(int id)
        {
            object value;
            return values.TryGetValue(id, out value) && value is T ? (T)value : default(T);
        }

        /// <summary>
        /// Values are kept for any name, though parameters lists none, and a trigger stays set
        /// until Rebind; Unity warns about undeclared parameters and resets a trigger once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) { values[StringToHash(name)] = true; }
        public void SetTrigger(int id) { values[id] = true; }
        public void SetBool(string name, bool value) { values[StringToHash(name)] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public void SetFloat(string name, float value) { values[StringToHash(name)] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }

        public void Play(string stateName)
        {
            stateHash = StringToHash(stateName);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            stateHash = stateNameHash;
        }

        // The state asked for last, as if played through (nothing plays here).
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { hash = stateHash, normalizedTime = 1f };
        }

        /// <summary>
        /// This only clears the parameters; the state asked for last stays.
        /// </summary>
        public void Rebind()
        {
            values.Clear();
        }
    }

    public class AnimationState
    {
        public string name { get; internal set; }

        public AnimationClip clip { get; internal set; }

        public float speed { get; set; } = 1f;

        public float time { get; set; }

        public float length
        {
            get { return clip == null ? 0f : clip.length; }
        }
    }

    // The legacy animation component: knows its clips and which one was played, for as long as it lasts.
    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationState playing;
        float playedAt;

        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get { return states.FirstOrDefault(s => s.name == name); }
        }

        public bool isPlaying
        {
            // Playing ends after one clip length even for a looping clip or a changed speed,
            // unlike Unity, where a looping clip plays until it is stopped.
            get { return playing != null && Time.time - playedAt < playing.length; }
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && playing.name == name;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip });
        }

        public AnimationClip GetClip(string name)
        {
            var state = this[name];
            return state == null ? null : state.clip;
        }

        public bool Play(string animation)
        {
            if (this[animation] == null && clip != null && clip.name == animation)
                AddClip(clip, animation);
            playing = this[animation];
            playedAt = Time.time;
            return playing != null;
        }

        public void Stop()
        {
            playing = null;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // A curve of keys, evaluated as Unity does: cubic Hermite between keys with their tangents, clamped at the ends.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys.OrderBy(k => k.time).ToArray();
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            var last = keys[keys.Length - 1];
            if (time >= last.time)
                return last.value;
            int i = 0;
            while (keys[i + 1].time < time)
                i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time;
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }

    // Holds its settings; emits nothing.
    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;

        public void Play()
        {
        }
    }
}
