namespace BattleView
{
    // A hex tile's corners, each the clockwise end of the edge of the same index (ITileHelpers.EdgeDirection).
    public enum TileCornerDirection
    {
        /// <summary>
        /// Order fixes each corner's index, which must match the edge of the same index.
        /// </summary>
        NW,
        NE,
        SE,
        SW,
        W,
        NN
    }
}
