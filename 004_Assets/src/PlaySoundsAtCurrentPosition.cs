/*
 * Plays every non-null clip once at this object's position at the saved sound-effect volume, each
 * through its own temporary source.
 */
using UnityEngine;

public class PlaySoundsAtCurrentPosition : MonoBehaviour
{
    public AudioClip[] Clips;
    
    public void PlaySounds()
    {
        float volume = Audio.SoundSettings.GetVolume(Audio.SoundType.Sound);
        for(int i = 0; i<Clips.Length; i++)
        {
            if(Clips[i] != null)
            {
                AudioSource.PlayClipAtPoint(Clips[i], transform.position, volume);
            }
        }
    }
}
