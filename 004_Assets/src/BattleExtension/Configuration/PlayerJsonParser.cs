/*
 * Turns parsed user regiment entries into regiment definitions. The first overload builds one
 * ItemFactory from the item states and details and hands it to the second overload. The second
 * overload wraps each entry's value in a UserRegimentJsonParser that shares that factory and the
 * template factory, and it ignores the entry keys.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleExtension.Configuration;
using Alsanor.LitJSON;

namespace BattleExtension.Configuration
{
    public class PlayerJsonParser
    {
		public PlayerJsonParser()
		{
		}


        public static IEnumerable<IRegimentDefinition> ParseRegiments(IEnumerable<KeyValuePair<string, NewParsedUserRegiment>> regiments, 
                                                                      IEnumerable<KeyValuePair<string, NewParsedItemState>> itemStates,
                                                                      IEnumerable<NewParsedItemDetails> itemDetails, 
                                                                      IUnitDefinitionFactory regimentFactory,
                                                                      int timestamp = 0)
        {
            // One factory serves every regiment, so every regiment resolves its item ids against
            // the same state and detail data.
            var itemFactory = new ItemFactory(itemStates, itemDetails);

            return ParseRegiments(regiments, itemFactory, regimentFactory, timestamp);
        }

        public static IEnumerable<IRegimentDefinition> ParseRegiments(IEnumerable<KeyValuePair<string, NewParsedUserRegiment>> regiments, 
                                                                      ItemFactory itemFactory, 
                                                                      IUnitDefinitionFactory regimentFactory,
                                                                      int timestamp = 0)
        {
            // The int timestamp is widened to the long parameter of UserRegimentJsonParser.
            return regiments.Select(regiment => (IRegimentDefinition)new UserRegimentJsonParser(
                                                            regiment.Value,
                                                            itemFactory,
                                                            regimentFactory,
                                                            timestamp));
        }       
 
    }
}
