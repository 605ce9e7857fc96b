/*
 * Two kinds of audio, Music and Sound; Music is the default value.
 */
namespace Audio
{
    public enum SoundType
    {
        Music,
        Sound
    }
}
