/*
 * Tile kinds for this layer; Default is 0 and Empty 6.
 */
namespace BattleExtension.Enumerations {
    public enum TileTypes {
        Default,
        Village,
        Swamp,
        Forest,
        Bridge,
        Tower,
        Empty
    }
}
