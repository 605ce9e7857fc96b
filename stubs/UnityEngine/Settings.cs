// Stands in for Unity's engine: settings of the device and the scene (Handheld, LayerMask, RenderSettings) that
// hold their values; nothing is shown.
namespace UnityEngine
{
    public static class Handheld
    {
        // No video plays here; the movie is logged as seen.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("PlayFullScreenMovie: " + path);
            return true;
        }
    }

    public enum FullScreenMovieControlMode
    {
        CancelOnInput = 2
    }

    public struct LayerMask
    {
        // Unity's built-in layers and the game's own ones, by number.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "NGUI", "BattleParticleOverlay" };

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(names, layerName);
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }
}
