/*
 * Builds item definitions keyed by each item state's key. It joins every state to its details
 * record through itemId: the level comes from the state, and the slot, art and per-level stats
 * come from the details.
 */
using System.Collections.Generic;
using HeroLinq;
using System.Linq.Expressions;
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
    public class ItemFactory
    {
        Dictionary<string, IItemDefinition> items;

        /// <summary>
        /// Leaves items null, so getItem on such an instance throws unless a subclass overrides it.
        /// </summary>
        public ItemFactory() {}

        public ItemFactory(IEnumerable<KeyValuePair<string, NewParsedItemState>> itemStates, IEnumerable<NewParsedItemDetails> itemDetails)
        {
            var itemDetailsDict = itemDetails.ToDictionary(item => item.id, item => item);

            items = itemStates.ToDictionary(
                itemState => itemState.Key,
                itemState => (IItemDefinition)new ItemConfiguration(
                    itemState.Value.level,
                    itemDetailsDict[itemState.Value.itemId].itemSlot,
                    itemDetailsDict[itemState.Value.itemId].artPackageId,
                    itemDetailsDict[itemState.Value.itemId].artCategoryId,
                    itemDetailsDict[itemState.Value.itemId].stats.ConvertAll<IUnitStats>(
                        itemStats => itemStats.ToUnitStats()
                    )
                )
            );

        }

        public virtual IItemDefinition getItem(string itemId)
        {
           // An unknown itemId throws KeyNotFoundException.
           return items [itemId];
        }
    }
}
