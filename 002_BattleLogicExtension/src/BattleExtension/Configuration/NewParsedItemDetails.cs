/*
 * An item catalogue entry parsed from JSON: its id, its slot, its art package and the ids of its
 * effects.
 */
using System.Collections.Generic;
namespace BattleExtension.Configuration
{
    public class NewParsedItemDetails
    {
        public string id = null;
        public string itemSlot = null;
        public int artPackageId = 0;
        public List<string> effectIds = null;
    }
}
