/*
 * Builds unit definitions from a JSON array of unit templates and serves them by template id and
 * level. The constructor expands each template level into one entry keyed by (id, level).
 * getUnitDefinition looks entries up, and getUnitType maps the base class string to a unit type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleExtension.Enumerations;
using LitJsonBL;
namespace BattleExtension.Configuration
{
	/// Responsible for creating IUnitDefinitions per template and level from a Json string
	public class UnitTemplateJsonParser : IUnitDefinitionFactory
	{

		private Dictionary<KeyValuePair<string,int>, IUnitDefinition> unitLevelTemplates;

		public UnitTemplateJsonParser(string templatesJson)
		{
			List<NewParsedUnitTemplate> templates = JsonMapper.ToObject<List<NewParsedUnitTemplate>>(templatesJson);
			unitLevelTemplates = new Dictionary<KeyValuePair<string, int>, IUnitDefinition>();
			foreach(var template in templates)
			{
				foreach(var level in template.levels)
				{
					var key = new KeyValuePair<string, int>(template.id, level.level);

					// When an (id, level) pair repeats, the first template seen is kept and later
					// ones are skipped.
					if (unitLevelTemplates.ContainsKey(key))
						continue;

					// Every level reuses the template's initialStats and a null ability list, so
					// levels differ only in art frame id and rarity.
					unitLevelTemplates[key] = new UnitDefinition(
						new UnitStats(
							template.initialStats.move,
							template.initialStats.range,
							template.initialStats.stackSize,
							template.initialStats.attackRating,
							template.initialStats.hp,
							template.initialStats.minA,
							template.initialStats.maxA,
							template.initialStats.armor,
							template.initialStats.resistance,
							template.initialStats.criticalBonus,
							template.initialStats.criticalChance,
							template.initialStats.decimate,
							null),
						new UnitViewDefinition(
							getUnitType(template.baseClass),
							SpecieTypes.Undefined,
							0, 0, 0,
							"", "",
							level.artFrameId,
							level.artFrameRarity,
							0));
				}
			}
		}

		public IUnitDefinition getUnitDefinition(string id, int level = 0)
		{
			// A level of 0 or below, or an unknown key, yields a new default UnitDefinition
			// instead of null.
			if(level > 0)
			{
				KeyValuePair<string, int> key = new KeyValuePair<string, int>(id, level);
				if (unitLevelTemplates.ContainsKey(key))
				{
					return unitLevelTemplates[key];
				}
			}
			
			return new UnitDefinition();
		}

		/// <summary>
		/// Unlisted strings and null give Undefined. Note that "Ranged" maps to Archer and
		/// "LightCavalry" maps to Cavalry.
		/// </summary>
		private UnitTypes getUnitType(String baseClass)
		{
			switch(baseClass)
			{
				case "Warrior":
					return UnitTypes.Warrior;
				case "Ranged":
					return UnitTypes.Archer;
				case "Guardian":
					return UnitTypes.Guardian;
				case "Pike":
					return UnitTypes.Pike;
				case "Mage":
					return UnitTypes.Mage;
				case "LightCavalry":
					return UnitTypes.Cavalry;
				case "Boss":
					return UnitTypes.Boss;

			}
			return UnitTypes.Undefined;
		}
    }
}
