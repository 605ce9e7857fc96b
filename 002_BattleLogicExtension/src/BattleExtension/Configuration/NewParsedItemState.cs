/*
 * Parsed item state: which item it is and at what level.
 */
namespace BattleExtension.Configuration
{
    public class NewParsedItemState
    {
        public string itemId = null;
        public int level = 0;
    }
}
