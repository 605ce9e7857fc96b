// Stands in for Unity's engine: animation (Animator, Animation, AnimationClip, AnimationCurve, ParticleSystem).
// They hold what is set on them and play nothing; AnimationCurve evaluates for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }

        public bool legacy { get; set; }

        public WrapMode wrapMode { get; set; }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public struct AnimatorStateInfo
    {
        internal int hash;

        public float normalizedTime { get; internal set; }

        public float length { get; internal set; }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == hash;
        }

        public int shortNameHash
        {
            get { return hash; }
        }

        public int fullPathHash
        {
            get { return hash; }
        }
    }

    // Keeps the parameters and the state asked for; plays nothing.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        int stateHash;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float speed { get; set; } = 1f;

        public bool applyRootMotion { get; set; }

        public bool fireEvents { get; set; } = true;

        public bool isInitialized
        {
            get { return gameObject.activeInHierarchy; }
        }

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
            return parameters.TryGetValue(id, out value) && value is T ? (T)value : default(T);
        }

        public void SetTrigger(string name) { parameters[StringToHash(name)] = true; }
        public void SetTrigger(int id) { parameters[id] = true; }
        public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { parameters[id] = false; }
        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { parameters[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { parameters[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }

        public void Play(string stateName) { stateHash = StringToHash(stateName); }
        public void Play(string stateName, int layer) { Play(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
        public void Play(int stateNameHash) { stateHash = stateNameHash; }
        public void Play(int stateNameHash, int layer) { stateHash = stateNameHash; }
        public void Play(int stateNameHash, int layer, float normalizedTime) { stateHash = stateNameHash; }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
        public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }

        // The state asked for last, as if played through (nothing plays here).
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { hash = stateHash, normalizedTime = 1f };
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public void Rebind()
        {
        }

        public void Update(float deltaTime)
        {
        }
    }

    public class AnimationState
    {
        public string name { get; internal set; }

        public AnimationClip clip { get; internal set; }

        public float speed { get; set; } = 1f;

        public float time { get; set; }

        public float normalizedTime { get; set; }

        public float length
        {
            get { return clip == null ? 0f : clip.length; }
        }

        public bool enabled { get; set; }

        public float weight { get; set; } = 1f;

        public WrapMode wrapMode { get; set; }
    }

    // The legacy animation component: knows its clips and which one was played, for as long as it lasts.
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationState playing;
        float playedAt;

        public AnimationClip clip { get; set; }

        public bool playAutomatically { get; set; } = true;

        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get { return states.FirstOrDefault(s => s.name == name); }
        }

        public bool isPlaying
        {
            get { return playing != null && (playing.wrapMode == WrapMode.Loop || Time.time - playedAt < playing.length); }
        }

        public int GetClipCount()
        {
            return states.Count;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
        }

        public void RemoveClip(string clipName)
        {
            states.RemoveAll(s => s.name == clipName);
        }

        public AnimationClip GetClip(string name)
        {
            var state = this[name];
            return state == null ? null : state.clip;
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            playing = this[animation];
            if (playing == null && clip != null && clip.name == animation)
                AddClip(clip, animation);
            playing = this[animation];
            playedAt = Time.time;
            return playing != null;
        }

        public bool Play(PlayMode mode)
        {
            return Play();
        }

        public bool Play(string animation, PlayMode mode)
        {
            return Play(animation);
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public AnimationState PlayQueued(string animation)
        {
            Play(animation);
            return playing;
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && playing.name == name;
        }

        public void Stop()
        {
            playing = null;
        }

        public void Stop(string name)
        {
            if (playing != null && playing.name == name)
                playing = null;
        }

        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToArray().GetEnumerator();
        }
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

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

        public AnimationCurve()
            : this(new Keyframe[0])
        {
        }

        public int length
        {
            get { return keys.Length; }
        }

        public Keyframe this[int index]
        {
            get { return keys[index]; }
        }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            keys = keys.Concat(new[] { key }).OrderBy(k => k.time).ToArray();
            return Array.IndexOf(keys, key);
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

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }

    // Holds its settings and whether it was asked to play; emits nothing.
    public class ParticleSystem : Component
    {
        bool playing;
        float startedAt;

        public float duration { get; set; } = 5f;

        public bool loop { get; set; } = true;

        public float startDelay { get; set; }

        public Color startColor { get; set; } = Color.white;

        public float startSize { get; set; } = 1f;

        public float startLifetime { get; set; } = 5f;

        public float playbackSpeed { get; set; } = 1f;

        public bool playOnAwake { get; set; } = true;

        public float time
        {
            get { return playing ? Time.time - startedAt : 0f; }
        }

        public bool isPlaying
        {
            get { return playing && (loop || Time.time - startedAt < duration); }
        }

        public bool isStopped
        {
            get { return !isPlaying; }
        }

        public bool IsAlive()
        {
            return isPlaying;
        }

        public bool IsAlive(bool withChildren)
        {
            return isPlaying;
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            playing = true;
            startedAt = Time.time;
            if (withChildren)
                foreach (var child in GetComponentsInChildren<ParticleSystem>().Where(p => p != this))
                    child.Play(false);
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren)
                foreach (var child in GetComponentsInChildren<ParticleSystem>().Where(p => p != this))
                    child.Stop(false);
        }

        public void Pause()
        {
            playing = false;
        }

        public void Clear()
        {
        }

        public void Clear(bool withChildren)
        {
        }

        public void Simulate(float t)
        {
        }

        public void Emit(int count)
        {
        }
    }
}
