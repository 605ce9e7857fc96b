/*
 * Builds the army of each shire from JSON. The constructor parses a list of shires and keeps each
 * shire's mission, keyed by shire id. getShireRegiments looks up a shire and maps every regiment
 * entry of its mission's army through getUnitDefinition. That method asks the regiment factory for
 * the leveled base definition, sets the stack size, and replaces the abilities with the entry's
 * own list while keeping any physical or magical attack from the base. Finally it sets the level
 * on the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BattleExtension
{
	namespace Configuration
	{
		public class ShireArmyFactoryJsonParser
		{
			public ShireArmyFactoryJsonParser ( string shiresJson, IUnitDefinitionFactory _regimentFactory )
			{
				regimentFactory = _regimentFactory;

				var jsonShires = Alsanor.LitJSON.JsonMapper.ToObject<List <ParsedShire>>(shiresJson);

				shires = jsonShires.ToDictionary(
					shire => shire.id,
					shire => shire.mission 
				);
			}

			//----------------------------------------------------------
			private IUnitDefinition getUnitDefinition ( NewParsedArmyRegiment regiment )
			{
				// A missing or non-positive level defaults to 1, so the regiment factory never
				// receives level 0 and its empty-definition result.
				var level = 1;
				if( regiment.level > 0 )
				{
					level = regiment.level;
				}

				var regimentBaseConfig = regimentFactory.getUnitDefinition(regiment.regimentId, level);

				var mergedStats = new UnitStats ( regimentBaseConfig.BattleDefinition );
				mergedStats.StackSize = regiment.stackSize;

				var abilities = RegimentsFactoryJsonParser.getAbilities(regiment.abilities);

				// getAbilities has no case for the attack abilities, so physical and magical
				// attack are copied from the base before the entry's list replaces its abilities.
				if( mergedStats.Abilities != null )
				{
					if( mergedStats.Abilities.Contains(BattleExtension.Enumerations.AbilityTypes.PhysicalAttack) )
					{
						abilities.PhysicalAttack = mergedStats.Abilities.PhysicalAttack;
					}

					if( mergedStats.Abilities.Contains(BattleExtension.Enumerations.AbilityTypes.MagicalAttack) )
					{
						abilities.MagicalAttack = mergedStats.Abilities.MagicalAttack;
					}
				}

				mergedStats.Abilities = abilities;

				var view = new UnitViewDefinition(regimentBaseConfig.ViewDefinition);
				view.Level = level;

				var army = new UnitDefinition(mergedStats,view);

				return army;
			}

			//----------------------------------------------------------
			public IEnumerable < IUnitDefinition > getShireRegiments ( string shireId )
			{
				// Select is lazy, so the definitions are built each time the result is enumerated,
				// not here. An unknown shireId makes the indexer throw KeyNotFoundException at
				// once.
				var shireRegiments = shires [ shireId ].army.Select( parsedArmy => 
					getUnitDefinition ( parsedArmy )
				);

				return shireRegiments;
			}

			private IUnitDefinitionFactory regimentFactory;
			private Dictionary< string, ParsedMission > shires;
		}
	}
}
