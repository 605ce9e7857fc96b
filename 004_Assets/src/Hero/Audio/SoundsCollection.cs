/*
 * Plays named sound effects through one AudioSource. Awake turns the inspector list of identifier
 * and clip pairs into a dictionary, and PlaySound looks a key up and plays that clip. Because the
 * single source is reused, a new sound replaces the one playing.
 */
using System.Collections.Generic;
using HeroLinq;
using UnityEngine;


namespace Hero.Audio
{
    [System.Serializable]
    public class KeySoundTuple
    {
        public string Identifier;
        public AudioClip Clip;

        public KeySoundTuple(string identifier, AudioClip clip)
        {
            Identifier = identifier;
            Clip = clip;
        }
    }

    public class SoundsCollection : MonoBehaviour
    {
        public AudioSource AudioSource;
        public List<KeySoundTuple> AudioClipsList;
        private Dictionary<string, AudioClip> audioClips; 

        private void Awake()
        {
            audioClips = AudioClipsList.ToDictionary(tuple => tuple.Identifier, tuple => tuple.Clip);
        }

        public void PlaySound(string key)
        {
            // Does nothing when sound effects are set to zero volume, no source is assigned, Awake
            // hasn't run, or the key is unknown.
            if (ShouldPlaySound() && AudioSource != null && audioClips != null && audioClips.ContainsKey(key))
            {
                AudioSource.GetComponent<AudioSource>().clip = audioClips[key];
                AudioSource.Play();
            }
        }

        private bool ShouldPlaySound()
        {
            // global:: is needed because inside Hero.Audio a bare Audio would resolve to
            // Hero.Audio, not the top-level Audio namespace.
            return global::Audio.SoundSettings.GetVolume(global::Audio.SoundType.Sound) > 0;
        }
    }
}
