/// <summary>
/// The registry of spawned popups that the game flow clears when a module's scene is loaded and when it is
/// destroyed. Nothing in the game spawns popups through it (they come from the PopupFactory), so it holds
/// nothing to clear.
/// </summary>
public static class PopupSpawner
{
    public static void Clear()
    {
    }
}
