// Stands in for Unity's engine: audio (AudioClip, AudioSource, AudioListener). They hold what is set on them and
// play nothing; a source counts as playing from Play() to Stop().
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        bool playing;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool ignoreListenerVolume { get; set; }

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
