/*
 * Turns environment ids into battle units such as barrels and mortars. Parsed items are indexed
 * once by id. GetUnitsList then looks up each requested id and builds stats in which only hp,
 * minimum and maximum attack, and abilities come from the item. It picks the view type and side
 * from the id text.
 */
using System;
using System.Collections.Generic;
using Alsanor.LitJSON;
using BattleExtension.Configuration;
using BattleExtension.BattleLogicExtension;
using HeroLinq;
using BattleExtension.Enumerations;
using BattleLogic.Units;

namespace BattleLogicExtension
{
    public class EnvironmentFactory
    {
        
        Dictionary<string, ParsedEnvironmentItem> items;

        public EnvironmentFactory(ParsedEnvironmentItem[] parsedItems)
        {
            this.items = parsedItems.ToDictionary(item => item.id, item => item);
        }

        public EnvironmentFactory(string itemsJson) : this(JsonMapper.ToObject<ParsedEnvironmentItem[]>(itemsJson))
        {
            
        }

        
        public IEnvironmentDefinition GetEnvironment(IEnumerable<string> envIds)
        {
            var def = new EnvironmentDefinition();

            def.Units = GetUnitsList(envIds);

            return def;
        }

        public IEnumerable<IEnvironmentUnitDefinition> GetUnitsList(IEnumerable<string> envIds)
        {
            List<EnvironmentUnitDefinition> units = new List<EnvironmentUnitDefinition>();

            // A null id list yields an empty result rather than throwing.
            if(envIds != null)
            {
                foreach (var kvp in envIds)
                {
                    ParsedEnvironmentItem item = null;
                    // Unknown ids are skipped without error, and a repeated id adds one unit for
                    // each occurrence.
                    items.TryGetValue(kvp, out item);

                    if(item != null)
                    {
                        EnvironmentUnitDefinition env = new EnvironmentUnitDefinition();
                        BattleExtension.Configuration.UnitStats defaultStats = new BattleExtension.Configuration.UnitStats(
                            0,
                            0,
                            1,
                            1,
                            item.stats.hp,
                            item.stats.minA,
                            item.stats.maxA,
                            1,
                            1,
                            0,
                            0,
                            0,
                            0,
                            0,
                            0,
                            (IAbilitiesDefinition)RegimentsFactoryJsonParser.getAbilities(item.abilities.ToList<string>()),
                            MovementType.Walking
                        );

                        // The choice is a case-sensitive substring test on the id. "BigMortar01"
                        // becomes a Mortar with AllyIndex 1, while "Crate" or "mortar" becomes a
                        // Barrel with AllyIndex -1.
                        EnvironmentUnitTypes envType = kvp.Contains("Mortar") ? EnvironmentUnitTypes.Mortar : EnvironmentUnitTypes.Barrel;

                        env.AllyIndex = envType == EnvironmentUnitTypes.Barrel ? -1 : 1;

                        env.BattleDefinition = defaultStats;
                        IEnvironmentViewDefinition view = new EnvironmentViewDefinition(envType, null, null);
                        env.ViewDefinition = view;
                        units.Add(env);
                    }
                }
            }

            // Returned as a sequence of the interface type over the concrete list built above.
            return units.OfType<IEnvironmentUnitDefinition>();
        }
    }
}
