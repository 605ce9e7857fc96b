/*
 * Turns a JSON list of shires into per-shire regiment definitions. The constructor parses the list
 * and keys each shire's mission by the shire's id. getShireRegiments then maps each regiment in
 * that mission's army through the regiment factory. It writes the regiment's stack size, abilities
 * and level onto new stats and view objects built from the factory's result.
 */
using System.Collections.Generic;
using HeroLinq;
using LitJsonBL;

namespace BattleExtension.Configuration
{
    public class ShireArmyFactoryJsonParser
    {
        public ShireArmyFactoryJsonParser(string shiresJson, IUnitDefinitionFactory _regimentFactory)
        {
            regimentFactory = _regimentFactory;
            List<ParsedShire> parsedShires = JsonMapper.ToObject<List<ParsedShire>>(shiresJson);
            shires = parsedShires.ToDictionary((ParsedShire shire) => shire.id, (ParsedShire shire) => shire.mission);
        }

        private IUnitDefinition getUnitDefinition(NewParsedArmyRegiment regiment)
        {
            // A level of zero or below falls back to 1, so level 0 gives 1 and level 3 stays 3.
            int unitLevel = 1;
            if (regiment.level > 0)
            {
                unitLevel = regiment.level;
            }
            IUnitDefinition unitDef = regimentFactory.getUnitDefinition(regiment.regimentId, unitLevel);
            // Stack size and abilities are written onto a new UnitStats built from the factory's
            // stats, not onto unitDef itself.
            UnitStats modUnitStats = new UnitStats(unitDef.BattleDefinition);
            modUnitStats.StackSize = regiment.stackSize;
            // The regiment's own abilities form the list. PhysicalAttack and MagicalAttack are
            // then added when the base stats have them, so base [PhysicalAttack, X] with parsed
            // [Y] gives [Y, PhysicalAttack].
            List<Enumerations.AbilityTypes> modAbilities = RegimentsFactoryJsonParser.getAbilities(regiment.abilities).ToList();
            if(modUnitStats.Abilities != null)
            {
                if(modUnitStats.Abilities.Contains(Enumerations.AbilityTypes.PhysicalAttack))
                {
                    modAbilities.Add(Enumerations.AbilityTypes.PhysicalAttack);
                }
                if(modUnitStats.Abilities.Contains(Enumerations.AbilityTypes.MagicalAttack))
                {
                    modAbilities.Add(Enumerations.AbilityTypes.MagicalAttack);
                }
            }     
            modUnitStats.Abilities = modAbilities;
            UnitViewDefinition modViewDef = new UnitViewDefinition(unitDef.ViewDefinition);
            modViewDef.Level = unitLevel;
            IUnitDefinition modUnitDef = new UnitDefinition(modUnitStats, modViewDef);

            return modUnitDef;
        }

        /// <summary>
        /// An unknown shireId throws KeyNotFoundException from the dictionary lookup.
        /// </summary>
        public IEnumerable<IUnitDefinition> getShireRegiments(string shireId)
        {
            NewParsedArmyRegiment[] shireReg = shires[shireId].army;
            return shireReg.Select((NewParsedArmyRegiment parsedArmy) => (getUnitDefinition(parsedArmy)));
        }

        private Dictionary<string, ParsedMission> shires;
        private IUnitDefinitionFactory regimentFactory;


    }
}
