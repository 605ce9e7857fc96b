/*
 * Builds army rosters from JSON and indexes the armies by id. Each regiment is resolved through
 * the regiment factory at its level, then given the army's stack size and ability list.
 */
using BattleExtension;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BattleExtension.Factories
{
	
	public class ArmyFactoryJsonParser
	{
		private IUnitDefinitionFactory regimentFactory;
		private Dictionary<string, NewParsedArmy> armies;
		
		public ArmyFactoryJsonParser(string armiesJson, 
			IUnitDefinitionFactory _regimentFactory)
		{
			regimentFactory = _regimentFactory;
			List<NewParsedArmy> armiesData = LitJsonBL.JsonMapper.ToObject<List<NewParsedArmy>>(armiesJson);
			// A duplicate army id makes ToDictionary throw ArgumentException.
			armies = armiesData.ToDictionary(army => army.id, army => army);
		}

		private IUnitDefinition getUnitDefinition(NewParsedArmyRegiment regiment)
		{
			IUnitDefinition baseUnit = regimentFactory.getUnitDefinition(regiment.regimentId, regiment.regimentLevel);

			var newStats = new UnitStats(baseUnit.BattleDefinition);
			newStats.StackSize = regiment.stackSize;

			var abilities = RegimentsFactoryJsonParser.getAbilities(regiment.abilities).ToList();

			// Only the attack-type abilities carry over from the base unit; the regiment's list
			// replaces all its other abilities.
			if (newStats.Abilities != null)
			{
				if (newStats.Abilities.Contains(AbilityTypes.PhysicalAttack))
				{
					abilities.Add(AbilityTypes.PhysicalAttack);
				}

				if (newStats.Abilities.Contains(AbilityTypes.MagicalAttack))
				{
					abilities.Add(AbilityTypes.MagicalAttack);
				}
			}

			newStats.Abilities = abilities;

			UnitDefinition modified = new UnitDefinition(newStats, baseUnit.ViewDefinition);
			return modified;
		}
		
		public IEnumerable<IUnitDefinition> getArmyRegiments(string armyId)
		{
			// The army lookup runs at once and throws KeyNotFoundException for an unknown id.
			// Select is deferred, so each enumeration of the result builds the units again.
			return armies[armyId].regiments.Select(kvp => getUnitDefinition(kvp.Value));
		}
	}
}
