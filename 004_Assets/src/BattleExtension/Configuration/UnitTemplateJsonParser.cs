/*
 * Builds a lookup of unit templates keyed by template id and level from a JSON array, and serves
 * them through IUnitDefinitionFactory. The constructor parses the text once. Each level of a
 * template gets a UnitDefinition whose stats come from that template's initialStats, the same for
 * all of its levels. Its view holds only the mapped unit class and that level's portrait frame and
 * rarity. Lookups with a level of 0 or below, or with an unknown key, get a fresh default
 * definition.
 */
using BattleExtension.Configuration;

namespace BattleExtension.Configuration
{
    using Alsanor.LitJSON;
    using System.Collections.Generic;

    public class UnitTemplateJsonParser : IUnitDefinitionFactory
    {
        /// <summary>
        /// The key is the pair of template id and level, and KeyValuePair equality compares both
        /// parts.
        /// </summary>
        private Dictionary<KeyValuePair<string, int>, IUnitDefinition> unitLevelTemplates;

        public UnitTemplateJsonParser(string templatesJson)
        {
            List<NewParsedUnitTemplate> unitTemplatesData = JsonMapper.ToObject<List<NewParsedUnitTemplate>>(templatesJson);
            unitLevelTemplates = new Dictionary<KeyValuePair<string, int>, IUnitDefinition>();
            foreach (var unitTemplate in unitTemplatesData)
            {
                foreach (var levelInfo in unitTemplate.levels)
                {
                    var key = new KeyValuePair<string, int>(unitTemplate.id, levelInfo.level);
                    // The first entry for a repeated id and level wins, and later duplicates are
                    // skipped.
                    if (false == unitLevelTemplates.ContainsKey(key))
                    {
                        // The view's level argument is 0 here. UserRegimentJsonParser sets Level
                        // on its own copy afterwards.
                        unitLevelTemplates[key] = new UnitDefinition(
                        new UnitStats(
                            unitTemplate.initialStats.move, unitTemplate.initialStats.range, unitTemplate.initialStats.stackSize,
                            unitTemplate.initialStats.attackRating, unitTemplate.initialStats.hp,
                            unitTemplate.initialStats.minA, unitTemplate.initialStats.maxA,
                            unitTemplate.initialStats.armor, unitTemplate.initialStats.resistance,
                            unitTemplate.initialStats.criticalBonus, unitTemplate.initialStats.criticalChance,
                            unitTemplate.initialStats.decimate, 0, 0, 0, new AbilitiesDefinition()
                        ),
                        new UnitViewDefinition(getUnitType(unitTemplate.baseClass), 
                                               BattleExtension.Enumerations.SpecieTypes.Undefined,
                                               0, 0, string.Empty, 0, string.Empty, string.Empty, string.Empty, levelInfo.artFrameId, levelInfo.artFrameRarity, 0, string.Empty
                        ));
                    }
                }               
            }
        }
        public IUnitDefinition getUnitDefinition(string id, int level = 0)
        {
            // Levels of 0 or below skip the lookup, so entries stored under such levels are never
            // returned.
            if (level > 0)
            {
                var key = new KeyValuePair<string, int>(id, level);
                if (unitLevelTemplates.ContainsKey(key))
                {
                    // Returns the stored instance itself, so every caller asking for the same key
                    // shares one object.
                    return unitLevelTemplates[key];
                }
            }
            // Each miss returns a new default definition.
            return new UnitDefinition();
        }

        /// <summary>
        /// Matching is exact and case-sensitive. For example, "Ranged" gives Archer, "LightCavalry"
        /// gives Cavalry, and any other text gives Undefined.
        /// </summary>
        private BattleExtension.Enumerations.UnitTypes getUnitType(string baseClass)
        {        
            switch (baseClass)
            {
                case "Warrior":
                    return BattleExtension.Enumerations.UnitTypes.Warrior;
                case "Ranged":
                    return BattleExtension.Enumerations.UnitTypes.Archer;
                case "Guardian":
                    return BattleExtension.Enumerations.UnitTypes.Guardian;
                case "Pike":
                    return BattleExtension.Enumerations.UnitTypes.Pike;
                case "Mage":
                    return BattleExtension.Enumerations.UnitTypes.Mage;
                case "LightCavalry":
                    return BattleExtension.Enumerations.UnitTypes.Cavalry;
                case "Boss":
                    return BattleExtension.Enumerations.UnitTypes.Boss;
                default:
                    return BattleExtension.Enumerations.UnitTypes.Undefined;
            }
        }
    }
}
