using UnityEngine;

namespace Audio
{
    // A settings toggle that turns the music or the sounds on and off: it shows the saved setting, saves a change
    // and applies it to the music controller.
    public class NGUIVolumeSettings : MonoBehaviour
    {
        public SoundType Type;
        public UIToggle Toggle;

        protected void Start()
        {
            // Any saved volume above zero shows as on.
            Toggle.value = SoundSettings.GetVolume(Type) > 0.0f;
            EventDelegate.Add(Toggle.onChange, OnToggleChanged);
        }

        public void OnToggleChanged()
        {
            // On and off save full or no volume, with no level between.
            float volume = Toggle.value ? 1.0f : 0.0f;
            SoundSettings.SetVolume(Type, volume);
            // The setting is saved even when there is no controller to apply it to.
            if (MusicController.Instance == null)
            {
                return;
            }
            if (Type == SoundType.Music)
            {
                MusicController.Instance.SetVolume(volume);
            }
            else
            {
                MusicController.Instance.SetSoundVolume(volume);
            }
        }
    }
}
