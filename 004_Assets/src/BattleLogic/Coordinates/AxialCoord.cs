namespace BattleLogic.Coordinates
{
    /// <summary>
    /// Axial hex coordinate: the column and row of a tile on the board.
    /// </summary>
    public class AxialCoord
    {
        /// <summary>
        /// X is the column and Y the row. Values are stored without any range check.
        /// </summary>
        public AxialCoord(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X
        {
            get;
            set;
        }

        public int Y
        {
            get;
            set;
        }
    }
}
