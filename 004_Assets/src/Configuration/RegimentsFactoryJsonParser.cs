/*
 * Builds unit definitions for named regiments by combining each regiment's own parsed data with a
 * level-scaled base template from another factory. The constructor parses a JSON array of regiment
 * templates once and stores two maps keyed by regiment id. One map holds a prebuilt UnitDefinition
 * with the regiment's abilities, movement type and art; the other holds the id of its base
 * template. getUnitDefinition asks the injected template factory for that base template at the
 * requested level, then overlays the regiment's abilities, movement type and view on top. The
 * static getAbilities turns ability names into an AbilitiesDefinition, and the shire army parser
 * also calls it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BattleExtension.Enumerations;

namespace BattleExtension
{
	namespace Configuration
	{
		public class RegimentsFactoryJsonParser : IUnitDefinitionFactory
		{
			/// <summary>
			/// The template factory is only stored here; nothing calls it until getUnitDefinition
			/// runs.
			/// </summary>
			public RegimentsFactoryJsonParser ( string templatesJson, IUnitDefinitionFactory _templateFactory )
			{
				templateFactory = _templateFactory;

				// Expects a JSON array of regiment templates; each object becomes one entry in
				// both dictionaries below.
				var jsonTmpls = Alsanor.LitJSON.JsonMapper.ToObject<List <NewParsedRegimentTemplate>>(templatesJson);

				// ToDictionary throws ArgumentException if two templates share an id, so ids in
				// the JSON must be unique. The view starts with type Undefined and uses the id for
				// two of its name slots; getUnitDefinition later replaces the type with the base
				// template's type.
				regimentTemplates = jsonTmpls.ToDictionary(
					tmpl => tmpl.id,
					tmpl => new UnitDefinition(
						getTemplateStats(tmpl),
						new UnitViewDefinition(
							UnitTypes.Undefined,
							(SpecieTypes)tmpl.species,
							tmpl.artHeadId,
							tmpl.artArmorId,
							tmpl.artArmorCategoryId,
							tmpl.artWeaponId,
							tmpl.artWeaponCategoryId,
							tmpl.id,
							tmpl.id,
							string.Empty,
							string.Empty,
							0,
							tmpl.i18nTitle
						)
					)
				);

				// Maps each regiment id to the base template id that getUnitDefinition requests
				// from templateFactory. It follows the same uniqueness rule as the map above.
				templateIDs = jsonTmpls.ToDictionary ( 
					tmpl => tmpl.id,
					tmpl => tmpl.templateId
				);
			}

			//----------------------------------------------------------
			#region IUnitDefinitionFactory implementation

			public IUnitDefinition getUnitDefinition ( string id, int level = 0 )
			{
				// A level of 0 (the default) or an unknown id skips the merge and returns an empty
				// UnitDefinition, so callers must pass a level of at least 1 to get real stats.
				// The ContainsKey check also guards the templateIDs lookup, because both maps have
				// the same keys.
				if( level > 0 && regimentTemplates.ContainsKey(id) )
				{
					// 1. Get regiment template based on its base template
					var tmpl = templateFactory.getUnitDefinition ( templateIDs [ id ], level );
					var reg = regimentTemplates [ id ];

					// Stats start from the scaled base template, so level-dependent numbers come
					// from there; only the abilities and the movement type come from the regiment.
					var mergedStats = new UnitStats ( tmpl.BattleDefinition );
					mergedStats.Abilities = reg.BattleDefinition.Abilities;
					mergedStats.MovementType = reg.BattleDefinition.MovementType;

					// The view is built from the regiment's own art, ids and title; only the type
					// and portrait frame fields are then taken from the base template.
					var view = new UnitViewDefinition(reg.ViewDefinition);
					view.Type = tmpl.ViewDefinition.Type;	// Template takes predecence
					view.PortraitFrame = tmpl.ViewDefinition.PortraitFrame;	// same as above.
					view.PortraitFrameRarity = tmpl.ViewDefinition.PortraitFrameRarity;	// same as above.

					var army = new UnitDefinition(mergedStats,view);
	
					return army;
				}

				return new UnitDefinition ();
			}

			#endregion
			//----------------------------------------------------------

			public static AbilitiesDefinition getAbilities(List <string> _Abilities)
			{
				// Starts from an empty AbilitiesDefinition and fills one slot per recognized name.
				// Matching is case-sensitive, unmatched names fall to default and are ignored, and
				// a repeated name simply overwrites the same slot. The list itself must not be
				// null, or the foreach throws.
				var abilities = new AbilitiesDefinition ();

                foreach (string current in _Abilities)
                {
                    switch (current)
                    {
                        case ("PushBack"):
                            abilities.PushBack = new AbilityDefinition(AbilityTypes.PushBack);
                            break;
                        case ("LanceDance"):
                            abilities.LanceDance = new AbilityDefinition(AbilityTypes.LanceDance);
                            break;
                        // The name LightningNova fills the Nova slot.
                        case ("LightningNova"):
                            abilities.Nova = new AbilityDefinition(AbilityTypes.Nova);
                            break;
                        case ("RainOfFire"):
                            abilities.RainOfFire = new AbilityDefinition(AbilityTypes.RainOfFire);
                            break;
                        //-------------------------------------------
                        case ("BattlefieldControl"):
                            abilities.BattlefieldControl = new AbilityDefinition(AbilityTypes.BattlefieldControl);
                            break;
                        case ("Retribution"):
                            abilities.Retribution = new AbilityDefinition(AbilityTypes.Retribution);
                            break;
                        case ("DualShot"):
                            abilities.DualShot = new AbilityDefinition(AbilityTypes.DualShot);
                            break;
                        case ("ExplodeOnDeath"):
                            abilities.ExplodeOnDeath = new ExplodeOnDeathDefinition();
                            break;
                        // The name MortarAbility, not Mortar, is the one that sets Mortar.
                        case ("MortarAbility"):
                            abilities.Mortar = new MortarDefinition();
                            break;
                        case ("CripplingShot"):
                            abilities.CripplingShot = new CripplingShotDefinition();
                            break;
                        case ("FuriousWhirlwind"):
                            abilities.FuriousWhirlwind = new FuriousWhirlwindDefinition();
                            break;
                        case ("Rush"):
                            abilities.Rush = new RushDefinition();
                            break;

                        case ("Evasion"):
                            abilities.Evasion = new EvasionDefinition();
                            break;

                        case ("CounterShock"):
                            abilities.CounterShock = new CounterShockDefinition();
                            break;

                        case ("ProtectedFlanks"):
                            abilities.ProtectedFlanks = new ProtectedFlanksDefinition();
                            break;

                        case ("LightningAttack"):
                            abilities.LightningAttack = new LightningAttackDefinition();
                            break;

                        case ("MonsterSlayer"):
                            abilities.MonsterSlayer = new MonsterSlayerDefinition();
                            break;

                        case ("Lock"):
                            abilities.Lock = new LockDefinition();
                            break;

                        case ("MasterOfPlains"):
                            abilities.MasterOfPlains = new MasterOfPlainsDefinition();
                            break;

                        case ("HealingPresence"):
                            abilities.HealingPresence = new HealingPresenceDefinition();
                            break;

                        case ("TreeOfHealing"):
                            abilities.TreeOfHealing = new TreeOfHealingDefinition();
                            break;

                        case ("Devour"):
                            abilities.Devour = new DevourDefinition();
                            break;

                        case ("Slam"):
                            abilities.Slam = new SlamDefinition();
                            break;
                        case ("DeviousStrike"):
                            abilities.DeviousStrike = new DeviousStrikeDefinition();
                            break;
                        case ("Weakness"):
                            abilities.Weakness = new WeaknessDefinition();
                            break;
                        case ("TreeOfCorruption"):
                            abilities.TreeOfCorruption = new TreeOfCorruptionDefinition();
                            break;
                        case ("ThickSkin"):
                            abilities.ThickSkin = new ThickSkinDefinition();
                            break;
                        case ("DeviousStep"):
                            abilities.DeviousStep = new DeviousStepDefinition();
                            break;
                        case ("MagicalAura"):
                            abilities.MagicalAura = new MagicalAuraDefinition();
                            break;
                        case ("BloodFrenzy"):
                            abilities.BloodFrenzy = new BloodFrenzyDefinition();
                            break;
                        // RainOfFireNPC fills the same slot with the same definition as
                        // RainOfFire, so a list that holds both still ends with a single
                        // RainOfFire entry.
                        case ("RainOfFireNPC"):
                            abilities.RainOfFire = new AbilityDefinition(AbilityTypes.RainOfFire);
                            break;
                        case ("TaintingPresence"):
                            abilities.TaintingPresence = new TaintingPresenceDefinition();
                            break;
                        default:
                            break;
                    }
                }

				return abilities;
			}

			//----------------------------------------------------------
			private IUnitStats getTemplateStats ( NewParsedRegimentTemplate tmpl )
			{
				// Abilities come from the template's name list first; the attack type then adds at
				// most one attack ability on top.
				var abilities = getAbilities(tmpl.abilities);

				// The comparisons are exact and case-sensitive: "Physical" adds PhysicalAttack,
				// "Magical" adds MagicalAttack, and any other value, including null, adds neither.
				if( tmpl.attackType == "Physical" )
				{
					abilities.PhysicalAttack = new AbilityDefinition(AbilityTypes.PhysicalAttack);
				}

				if( tmpl.attackType == "Magical" )
				{
					abilities.MagicalAttack = new AbilityDefinition(AbilityTypes.MagicalAttack);
				}

				var stats = new UnitStats (abilities);
                // Only the exact string "Walking" gives Walking; every other value, null included,
                // becomes Flying.
                stats.MovementType = tmpl.movementType == "Walking" ? BattleLogic.Units.MovementType.Walking : BattleLogic.Units.MovementType.Flying;

				return stats;
			}

			//----------------------------------------------------------
			private IUnitDefinitionFactory templateFactory;
			/// <summary>
			/// Keyed by regiment id; holds each regiment's own view and ability data before it is
			/// merged with a leveled template.
			/// </summary>
			private Dictionary < string, UnitDefinition > regimentTemplates;
			/// <summary>
			/// Maps a regiment id to its base template id. getUnitDefinition reads it with the
			/// indexer, after first checking that the id is a key of regimentTemplates.
			/// </summary>
			private Dictionary < string, String > templateIDs;
		}
	}
}
