/*
 * Builds a lookup of item definitions. The constructor indexes item details by id. For each item
 * state it then combines the state's level with the matching details' slot, art package id and
 * effects, with each effect id resolved through the effects factory.
 */
using System.Collections.Generic;
using HeroLinq;

namespace BattleExtension.Configuration
{
    public class ItemFactory
    {
        public ItemFactory()
        {
        }

        public ItemFactory(IEnumerable<KeyValuePair<string, NewParsedItemState>> itemStates,
            IEnumerable<NewParsedItemDetails> itemDetails, IScalarFactory scalarTable, EffectsFactory _effectsFactory)
        {
            Dictionary<string, NewParsedItemDetails> itemDetailsDict = itemDetails.ToDictionary(item => item.id,
                item => item);
            // Each state's itemId must have an entry in the details map, or the Dictionary indexer
            // throws KeyNotFoundException.
            items =
                itemStates.ToDictionary(itemState => itemState.Key, itemState => (IItemDefinition)new ItemConfiguration(itemState.Value.level,
                    itemDetailsDict[itemState.Value.itemId].itemSlot,
                    itemDetailsDict[itemState.Value.itemId].artPackageId,
                    itemDetailsDict[itemState.Value.itemId].effectIds.Select(
                        (string effectId) => _effectsFactory.getEffect(effectId))));
        }

        /// <summary>
        /// Keys are the item state keys, not the ids inside the details, and an unknown key throws
        /// KeyNotFoundException.
        /// </summary>
        public virtual IItemDefinition getItem(string itemId)
        {
            return items[itemId];
        }

        private Dictionary<string, IItemDefinition> items;
    }
}
