/*
 * Stores each sound category's volume in PlayerPrefs under the format key filled with the enum
 * name, for example SoundSettings_Volume_Music. A category never saved reads as 1.
 */
using UnityEngine;

namespace Audio
{
    public class SoundSettings
    {
        
        public const string PLAYER_PREFS_KEY = "SoundSettings_Volume_{0}";

        public static void SetVolume(SoundType type, float volume)
        {
            var key = string.Format(SoundSettings.PLAYER_PREFS_KEY, type.ToString());
            PlayerPrefs.SetFloat(key, volume);
        }

        public static float GetVolume(SoundType type)
        {
            var key = string.Format(SoundSettings.PLAYER_PREFS_KEY, type.ToString());
            return PlayerPrefs.GetFloat(key, 1.0f);
        }
    }
}
