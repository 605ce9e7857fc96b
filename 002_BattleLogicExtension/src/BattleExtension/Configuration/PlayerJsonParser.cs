/*
 * Turns a player's parsed regiments into regiment definitions through three overloads that chain
 * from raw JSON to objects. Scalar tables and effects are built from JSON, then an item factory,
 * and finally each regiment is wrapped in its own UserRegimentJsonParser. All regiments share one
 * item factory, one template factory and the same timestamp.
 */
using System.Collections.Generic;
using System.Linq;
using LitJsonBL;

namespace BattleExtension.Configuration
{
	public class PlayerJsonParser
	{
		public PlayerJsonParser()
		{
        }

        public static IEnumerable<IRegimentDefinition> ParseRegiments(IEnumerable<KeyValuePair<string, NewParsedUserRegiment>> playerRegiments,
            IEnumerable<KeyValuePair<string, NewParsedItemState>> itemStates,
            IEnumerable<NewParsedItemDetails> itemDetails,
            string scalarTablesJson,
            string effectsJson,
            IUnitDefinitionFactory regimentFactory, int timestamp = 0)
        {
            var scalarTables = new ScalarTableJsonParser(scalarTablesJson);
            var effects = new EffectsFactory(effectsJson, scalarTables);

            return ParseRegiments(playerRegiments, itemStates, itemDetails, scalarTables, effects, regimentFactory, timestamp);
		}

		public static IEnumerable<IRegimentDefinition> ParseRegiments(IEnumerable<KeyValuePair<string, NewParsedUserRegiment>> regiments, 
			IEnumerable<KeyValuePair<string, NewParsedItemState>> itemStates, 
			IEnumerable<NewParsedItemDetails> itemDetails, 
			IScalarFactory scalarTable,
			EffectsFactory effectsFactory,
			IUnitDefinitionFactory regimentFactory, int timestamp = 0)
		{
			var itemFactory = new ItemFactory(itemStates, itemDetails, scalarTable, effectsFactory);
            return ParseRegiments(regiments, itemFactory, regimentFactory, timestamp);
        }

        public static IEnumerable<IRegimentDefinition> ParseRegiments(IEnumerable<KeyValuePair<string, NewParsedUserRegiment>> regiments,
            ItemFactory itemFactory,
            IUnitDefinitionFactory regimentFactory, int timestamp = 0)
        {
            // Select is deferred. The parsers, and any exception from a malformed regiment, appear
            // only when the result is enumerated, and each enumeration builds fresh objects. Only
            // the value of each pair is used; the keys are ignored.
            return regiments.Select((regiment) =>
            {
                return (IRegimentDefinition)new UserRegimentJsonParser(regiment.Value, itemFactory, regimentFactory, timestamp);
            });
        }
    }
}
