/*
 * Resolves regiment ids into unit definitions by merging two sources. The regiment template from
 * JSON supplies abilities, species and art ids, and a separate template factory supplies
 * level-based stats, unit type and portrait frame. Templates are parsed once into two dictionaries
 * keyed by regiment id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BattleExtension.Enumerations;
using BattleExtension;
using BattleExtension.Configuration;

namespace BattleExtension.Factories
{
	public class RegimentsFactoryJsonParser : IUnitDefinitionFactory
	{
		private IUnitDefinitionFactory templateFactory;
		private Dictionary<string, UnitDefinition> regimentTemplates;
		private Dictionary<string, string> templateIDs;
		
		public RegimentsFactoryJsonParser(string templatesJson,
			IUnitDefinitionFactory _templateFactory)
		{
			templateFactory = _templateFactory;
			List<NewParsedRegimentTemplate> templatesData = LitJsonBL.JsonMapper.ToObject<List<NewParsedRegimentTemplate>>(templatesJson);

			// The stored view uses the template's id as both unit id and name, with type Undefined
			// until a lookup fills the type in from the base unit.
			regimentTemplates = templatesData.ToDictionary(tmpl => tmpl.id, tmpl => new UnitDefinition(
				new UnitStats(getAbilities(tmpl)),
				new UnitViewDefinition (UnitTypes.Undefined, (SpecieTypes)tmpl.species, tmpl.artHeadId, tmpl.artArmorId, tmpl.artWeaponId, tmpl.id, tmpl.id, "", "", 0)));
		
			templateIDs = templatesData.ToDictionary(tmpl => tmpl.id, tmpl => tmpl.templateId);
		}
		
		public IUnitDefinition getUnitDefinition(string id, int level = 0)
		{
			// A level of 0 or less, or an unknown id, returns an empty default definition instead
			// of throwing.
			if (level > 0 && regimentTemplates.ContainsKey (id)) {
				IUnitDefinition baseUnit = templateFactory.getUnitDefinition (templateIDs [id], level);
				IUnitDefinition regiment = regimentTemplates [id];

				// Stats come from the base unit at this level, but the abilities are the
				// regiment's own.
				var newStats = new UnitStats(baseUnit.BattleDefinition);
				newStats.Abilities = regiment.BattleDefinition.Abilities;

				var newView = new UnitViewDefinition(regiment.ViewDefinition);
				newView.Type = baseUnit.ViewDefinition.Type;
				newView.PortraitFrame = baseUnit.ViewDefinition.PortraitFrame;
				newView.PortraitFrameRarity = baseUnit.ViewDefinition.PortraitFrameRarity;

				UnitDefinition result = new UnitDefinition(newStats, newView);
				return result;
			}
			return new UnitDefinition();
		}

		public static IEnumerable<AbilityTypes> getAbilities(List<String> _Abilities)
		{
			var abilities = new List<AbilityTypes>();
			// Names with no matching case are ignored and repeats are kept. Both RainOfFire names
			// map to the same ability, and LightningNova maps to Nova.
			foreach (string ability in _Abilities)
			{
				switch (ability)
				{
				case "PushBack":
					abilities.Add(AbilityTypes.PushBack);
					break;
				case "LanceDance":
					abilities.Add(AbilityTypes.LanceDance);
					break;
				case "LightningNova":
					abilities.Add(AbilityTypes.Nova);
					break;
				case "RainOfFire":
					abilities.Add(AbilityTypes.RainOfFire);
					break;
				case "RainOfFireNPC":
					abilities.Add(AbilityTypes.RainOfFire);
					break;
				case "BattlefieldControl":
					abilities.Add(AbilityTypes.BattlefieldControl);
					break;
				case "Retribution":
					abilities.Add(AbilityTypes.Retribution);
					break;
				}
			}

			return abilities;
		}

		private IEnumerable<AbilityTypes> getAbilities(NewParsedRegimentTemplate tmpl)
		{
			var abilities = getAbilities(tmpl.abilities).ToList();

			// Adds at most one attack ability, chosen by the attackType string; any other value
			// adds none.
			if (tmpl.attackType == "Physical")
			{
				abilities.Add(AbilityTypes.PhysicalAttack);
			}

			if (tmpl.attackType == "Magical")
			{
				abilities.Add(AbilityTypes.MagicalAttack);
			}

			return abilities;
		}
	}
}
