using System;
using BattleExtension.Configuration;

namespace BattleView {
    // A spawn point of a board set up in the editor: which player's, its index, and its tile.
    [Serializable]
    public class MonoSpawnConfiguration : ISpawnData {
        /// <summary>
        /// These are public fields so that Unity serializes them. The properties hand them out
        /// read-only through ISpawnData.
        /// </summary>
        public int player;
        public int index;
        public int x;
        public int y;

        public int Player { get { return player; } }
        public int Index { get { return index; } }
        public int X { get { return x; } }
        public int Y { get { return y; } }
    }
}
