using UnityEngine;

/// <summary>
/// The screen's size in pixels (set when the game flow starts) and its size in NGUI's world units: the UI
/// camera is orthographic with size 1, so the screen spans 2 units vertically and 2 * aspect horizontally.
/// </summary>
public static class MathUtils
{
    public static int _ScreenHeight;
    public static int _ScreenWidth;

    public static Vector2 CalculateNGuiScreenPixelSize()
    {
        // For a 1920×1080 screen this gives (2 × 1920 / 1080, 2) ≈ (3.56, 2). Before the sizes are
        // set, both are 0 and X is NaN.
        return new Vector2(2f * _ScreenWidth / _ScreenHeight, 2f);
    }
}
