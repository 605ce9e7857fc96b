/*
 * Tile kinds in the logic layer; Empty is 0 here but last in TileTypes, so the two can't be cast
 * by number.
 */
namespace BattleLogic.Tiles {
    public enum TileType {
        Empty,
        Plain,
        Forest,
        Village,
        Swamp,
        Tower,
        Bridge
    }
}
