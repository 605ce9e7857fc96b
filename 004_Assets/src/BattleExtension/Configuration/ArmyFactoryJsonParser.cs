/*
 * Turns a JSON list of armies into unit definitions on request. The constructor parses every army
 * once and indexes it by id. getArmyRegiments then looks up one army and builds a definition for
 * each of its regiments: it pulls a template from the injected factory, copies the template's
 * battle stats, and swaps in the regiment's own stack size and abilities.
 */
using BattleLogic.Units;
using HeroLinq;
using Alsanor.LitJSON;
using System;
using System.Collections.Generic;
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
    public class ArmyFactoryJsonParser
    {
        IUnitDefinitionFactory regimentFactory;
        Dictionary<string, NewParsedArmy> armies;

        public ArmyFactoryJsonParser(string armiesJson, IUnitDefinitionFactory _regimentFactory)
        {
            regimentFactory = _regimentFactory;

            List<NewParsedArmy> arr = JsonMapper.ToObject<List<NewParsedArmy>>(armiesJson);
            armies = arr.ToDictionary(army => army.id, army => army);
        }

        IUnitDefinition getUnitDefinition(NewParsedArmyRegiment regiment)
        {
            var template = regimentFactory.getUnitDefinition(regiment.regimentId,regiment.regimentLevel);

            UnitStats stats = new UnitStats(template.BattleDefinition);
            stats.StackSize = regiment.stackSize;

            var abilities = RegimentsFactoryJsonParser.getAbilities(regiment.abilities);

            // The template's abilities are checked before the assignment below replaces them. A
            // template's physical or magical attack therefore survives as a fresh entry with
            // argument 1, even when the regiment's own ability list leaves it out.
            if (stats.Abilities != null)
            {
                if (stats.Abilities.Contains(AbilityTypes.PhysicalAttack))
                {
                    abilities.PhysicalAttack = new AbilityDefinition(AbilityTypes.PhysicalAttack, 1);
                }

                if (stats.Abilities.Contains(AbilityTypes.MagicalAttack))
                {
                    abilities.MagicalAttack = new AbilityDefinition(AbilityTypes.MagicalAttack, 1);
                }
            }

            stats.Abilities = abilities;

            var def = new UnitDefinition(stats, template.ViewDefinition);
            return def;
        }

        public IEnumerable<IUnitDefinition> getArmyRegiments(string armyId)
        {
            // Only the values of the regiments dictionary are used, and an armyId that was not in
            // the JSON throws KeyNotFoundException.
            return armies[armyId].regiments.Select(kvp => getUnitDefinition(kvp.Value));
        }
    }
}
