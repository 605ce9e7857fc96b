using UnityEngine;

/// <summary>
/// The game flow's input handler object (kept across scenes); the world map initializes it once its scene
/// and gestures are loaded. The screens read their input themselves, so it has nothing of its own to set up.
/// </summary>
public class InputHandler : MonoBehaviour
{
    /// <summary>
    /// Has no setup; calling it any number of times changes nothing.
    /// </summary>
    public void Init()
    {
    }
}
