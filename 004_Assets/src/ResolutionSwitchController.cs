using UnityEngine;

/// <summary>
/// Detects screen resolution and logs whether
/// HD or SD textures apply.
/// </summary>
public class ResolutionSwitchController : MonoBehaviour
{
    /// <summary>
    /// If set disable this controller in editor.
    /// </summary>
    public bool disableInEditor = true;

    /// <summary>
    /// Screen width from which HD is used.
    /// </summary>
    public int HDResolutionCutOff = 2048;


    void Awake()
    {
        // With the flag set, nothing is logged in the editor.
        if (disableInEditor && Application.isEditor) { return; }

        int screenWidth = Screen.width;

        // At or above the cutoff counts as HD. With the default 2048, a width of 2048 logs HD and
        // 2047 logs SD.
        if (screenWidth >= HDResolutionCutOff)
        {
            DebugLog.Info("Setting texture to HD");
        }
        else
        {
            DebugLog.Info("Setting texture to SD");
        }
    }
}
