/*
 * Six tile rotations from 0 to 5; Count, valued 6, gives their number.
 */
namespace BattleExtension.Enumerations {
    public enum TileRotation {
        TopRight=0,
        BottomRight,
        Bottom,
        BottomLeft,
        TopLeft,
        Top,
        Count
    }
}
