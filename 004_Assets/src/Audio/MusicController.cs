/*
 * Plays background music across a set of AudioSources, cross-fading from one source to the next
 * when the clip changes and fading the active source in or out. One instance is kept across scene
 * loads: Start fades in the first clip, and SwitchToBattle and SwitchToRandom change clips through
 * SwitchTo. Every fade runs in the FadeSound coroutine, which scales volumes by MusicMasterVolume.
 * _currentSource marks the active source and _playing whether music is on. Fades started by FadeIn
 * and FadeOut are tracked, so a new one cancels the previous one.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Audio
{
    public class MusicController : MonoBehaviour
    {
        public static MusicController Instance;

        public float FadeTime = 0.5f;
        public float WaitBetweenSongs = 0.2f;

        /// <summary>
        /// There must be at least one source, and switching cycles through them in array order.
        /// </summary>
        public AudioSource[] Srcs;

        public AudioClip[] Clips;
        public AudioClip BattleLoop;

        public float MusicMasterVolume = 0.7f;
        public float SoundMasterVolume = 0.9f;

        public bool IsInit { get; private set; } 

        private bool _playing;

        private IEnumerator _fading;

        public void SwitchToBattle()
        {
            SwitchTo(BattleLoop);
            
            // Counting this switch makes the next SwitchToRandom call change the clip instead of
            // being skipped.
            ++_switchCount;
        }

        public void SwitchToRandom()
        {
            // The first call only counts, so the clip chosen in Start keeps playing. Later calls
            // pick any clip, which can be the current one; in that case SwitchTo does nothing.
            if (_switchCount > 0)
            {
                var song = Clips[UnityEngine.Random.Range(0, Clips.Length)];
                SwitchTo(song);

                float volume = SoundSettings.GetVolume(SoundType.Music);
                // A real switch already starts playback through SwitchTo. This branch therefore
                // only restarts a stopped source whose clip was unchanged.
                if (volume > 0.0f && !_playing)
                {
                    FadeIn(volume);
                }
            }
            ++_switchCount;
        }

        /// <summary>
        /// Sets every source at once; a setting of 1 becomes 0.7 with the default master volume. A
        /// fade that is still running overwrites its own source's value on the next frame.
        /// </summary>
        public void SetVolume(float volume)
        {
            for (int i = 0; i < Srcs.Length; i++)
            {
                Srcs[i].volume = GetMusicVolume(volume);
            }
            
            if (volume > 0.0f)
            {
                if (!Srcs[_currentSource].isPlaying)
                {
                    Srcs[_currentSource].Play();
                }
            }
        }

        public void FadeIn()
        {
            FadeIn(SoundSettings.GetVolume(SoundType.Music));
        }

        public void FadeIn(float volume)
        {
            Srcs[_currentSource].Play();
            _playing = true;
            // Replaces any tracked fade. IsInit becomes true only when a fade-in finishes.
            StopCoroutineAndFade(volume, _currentSource, onFinish: () =>
                                            {
                                                IsInit = true;
                                            });
        }

        public void FadeOut()
        {
            // The current source is read when the fade ends, so if a switch completes during the
            // fade-out, the new active source is the one stopped.
            StopCoroutineAndFade(0.0f, _currentSource, onFinish: () =>
                                                                 {
                                                                     _playing = false;
                                                                     
                                                                     Srcs[_currentSource].Stop();
                                                                 });
        }
   
        protected void Awake()
        {
            if (Instance != null)
            {
                DebugLog.Error("Duplicated MusicController, please add only one in Main scene...");
            }
            else
            {
                Instance = this;
            }

            DontDestroyOnLoad(gameObject);

            _currentSource = 0;
            for (int i = 0; i < Srcs.Length; i++)
            {
                // Ignoring the listener volume keeps music independent of the sound-effect level,
                // which SetSoundVolume applies through AudioListener.volume.
                Srcs[i].ignoreListenerVolume = true;
                // Sources start silent so the first fade-in rises from 0.
                Srcs[i].volume = 0.0f;
            }

            SetSoundVolume(SoundSettings.GetVolume(SoundType.Sound));
        }

        protected void Start()
        {
            Srcs[_currentSource].clip = Clips[0];

            FadeIn();
        }

        public float GetSoundVolume(float volume)
        {
            // Mathf.Lerp clamps the setting to the range 0 to 1, so a setting of 0.5 gives 0.45
            // here and 0.35 in GetMusicVolume.
            return Mathf.Lerp(0.0f, SoundMasterVolume, volume);
        }

        public float GetMusicVolume(float volume)
        {
            return Mathf.Lerp(0.0f, MusicMasterVolume, volume);
        }
        public void SetSoundVolume(float volume)
        {
            AudioListener.volume = GetSoundVolume(volume);
        }
        
        private void SwitchTo(AudioClip newClip)
        {
            // With two sources, source 0 hands over to 1 and source 1 back to 0. The old source
            // fades to 0 and stops while the new one plays and fades up. _currentSource moves only
            // when the fade-in completes, FadeTime later. These two coroutines aren't tracked, so
            // FadeIn and FadeOut don't cancel them.
            if (newClip != Srcs[_currentSource].clip)
            {
                int nextSource = _currentSource + 1;
                if (nextSource > Srcs.Length - 1)
                {
                    nextSource = 0;
                }

                Srcs[nextSource].clip = newClip;

                if (_playing)
                {
                    // Copying the index keeps the stop callback aimed at the old source even after
                    // _currentSource changes.
                    int captureSource = _currentSource;
                    StartCoroutine(FadeSound(0.0f, captureSource, () => Srcs[captureSource].Stop()));

                    Srcs[nextSource].Play();
                    StartCoroutine(FadeSound(SoundSettings.GetVolume(SoundType.Music), nextSource, () => 
                                                                                                       {
                                                                                                           _currentSource = nextSource;
                                                                                                       }));
                }
                else
                {
                    _currentSource = nextSource;
                    FadeIn(SoundSettings.GetVolume(SoundType.Music));
                }
            }
        }

        private void StopCoroutineAndFade(float volume, int source, Action onFinish = null)
        {
            if (_fading != null)
            {
                StopCoroutine(_fading);
            }

            _fading = FadeSound(volume, source, onFinish);
            StartCoroutine(_fading);
        }


        /// <summary>
        /// Runs onFinish after duration seconds; onFinish must not be null.
        /// </summary>
        private Coroutine Wait(float duration, Action onFinish)
        {
            return StartCoroutine(WaitEnum(duration, onFinish)); 
        }

        private IEnumerator WaitEnum(float duration, Action onFinish)
        {
            yield return new WaitForSeconds(duration);

            onFinish();
        }
        private IEnumerator FadeSound(float to, int source, Action onFinish)
        {
            float start = Time.time;
            float target = GetMusicVolume(to);

            // Each frame moves the volume a growing share of the remaining gap. With FadeTime 0.5,
            // the step taken at 0.25 s covers half the remaining gap. A FadeTime of 0 or less
            // skips the loop and sets the target at once.
            while ((Time.time - start) < FadeTime)
            {
                float t = (Time.time - start) / FadeTime;
                Srcs[source].volume = Mathf.Lerp(Srcs[source].volume, target, t);
                yield return null;
            }

            Srcs[source].volume = target;

            // This runs for every fade, including the untracked ones SwitchTo starts.
            _fading = null;

            if (onFinish != null)
            {
                onFinish();
            }
        }

        
        /// <summary>
        /// Index into Srcs of the source treated as active.
        /// </summary>
        private int _currentSource;
        private int _switchCount;
    }
}
