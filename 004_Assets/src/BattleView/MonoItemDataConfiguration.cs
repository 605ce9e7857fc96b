using System;
using BattleExtension.Configuration;

namespace BattleView {
    // An item placed on a board set up in the editor: its id and its tile.
    [Serializable]
    public class MonoItemDataConfiguration : IItemData {
        /// <summary>
        /// These are public fields so that Unity serializes them. The properties hand them out
        /// read-only through IItemData.
        /// </summary>
        public string itemId;
        public int x;
        public int y;

        public string ItemId { get { return itemId; } }
        public int X { get { return x; } }
        public int Y { get { return y; } }
    }
}
