// Stands in for Unity's engine: audio (AudioClip, AudioSource, AudioListener). They hold what is set on them and
// play nothing; a source counts as playing from Play() until its clip's length has passed.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }

        public int samples { get; internal set; }

        public int channels { get; internal set; } = 1;

        public int frequency { get; internal set; } = 44100;
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1f;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool ignoreListenerVolume { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float time { get; set; }

        public bool isPlaying
        {
            get { return startedAt >= 0f && (loop || clip == null || Time.time - startedAt < clip.length); }
        }

        public void Play()
        {
            startedAt = Time.time;
        }

        public void Play(ulong delay)
        {
            Play();
        }

        public void PlayDelayed(float delay)
        {
            startedAt = Time.time + delay;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            startedAt = -1f;
        }

        public void Pause()
        {
            startedAt = -1f;
        }

        public void UnPause()
        {
            Play();
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;

        public static bool pause { get; set; }
    }
}
