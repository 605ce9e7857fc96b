/*
 * Places an item at an X/Y position. ItemId, X and Y are properties over the public Id, PositionX
 * and PositionY fields.
 */
namespace BattleExtension.Configuration
{

  public class TileItemConfiguration : IItemData
    {
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string Id = string.Empty;
        public int PositionX;
        public int PositionY;

        public string ItemId
        {
            get { return Id; }
            set { Id = value; }
        }

        public int X
        {
            get { return PositionX; }
            set { PositionX = value; }
        }

        public int Y
        {
            get { return PositionY; }
            set { PositionY = value; }
        }
    }
}
