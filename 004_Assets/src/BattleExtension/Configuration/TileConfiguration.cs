/*
 * Describes one map tile: its type, height, rotation, an optional tile id and bonus, and an ItemId
 * that neither constructor sets, so it stays null.
 */
namespace BattleExtension.Configuration
{
    using Enumerations;

    public class TileConfiguration : ITileDefinition
    {
        /// <summary>
        /// tileId defaults to 0 and bonus to 0. The float literal default is widened to double.
        /// </summary>
        public TileConfiguration(TileTypes type, int height, TileRotation rotation, int tileId = 0, double bonus = 0f)
        {
            Type = type;
            Height = height;
            Rotation = rotation;
            TileId = tileId;

            Bonus = bonus;
        }

        public TileConfiguration()
        {

        }

        public int TileId { get; set; }

        public TileTypes Type { get; set; }

        public int Height { get; set; }

        public TileRotation Rotation { get; set; }

        public double Bonus { get; set; }
        public string ItemId { get; set; }
    }
}
