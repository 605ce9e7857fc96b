/*
 * Spawn data kept in public fields and exposed through ISpawnData properties: a player index, a
 * spawn index and an X/Y position. Each property reads and writes its field directly, so the two
 * forms always agree.
 */
namespace BattleExtension.Configuration
{

    public class SpawnConfiguration : ISpawnData
    {
        public int PlayerIndex;

        public int SpawnIndex;

        public int PositionX;

        public int PositionY;

        public int Player
        {
            get { return PlayerIndex; }
            set { PlayerIndex = value; }
        }

        public int Index
        {
            get { return SpawnIndex; }
            set { SpawnIndex = value; }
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
