/*
 * The kinds of overlay a tile view can show, chosen when IUIExecutor shows or hides overlays.
 */
namespace BattleView
{
    public enum TileViewOverlay
    {
        Moveable,
        Interactable,
        InteractableConfirm,
        TileTarget,
        Control,
        Terror,
        ExtendedMovement,
        CastFriendly,
        Spawn
    }
}
