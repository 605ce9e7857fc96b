/*
 * Builds a UserRegiment from a parsed player regiment or from its JSON text. The steps run in
 * order: template stats and view first, then any defined stat overrides and the abilities, then
 * the items. finalStats adds one step after the items: it shrinks the stack size by the units
 * still recovering before availableAt.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using LitJsonBL;
using BattleExtension.Enumerations;

namespace BattleExtension.Configuration
{
    /// Responsible for creating a IRegimentDefinition from a Json string
    public class UserRegimentJsonParser : UserRegiment
    {
        long timestamp;
        long availableAt;
        int recoveryPerUnit;

		public UserRegimentJsonParser(NewParsedUserRegiment parsedRegiment, 
			ItemFactory itemFactory,
			IUnitDefinitionFactory regimentFactory, long _timestamp = 0)
		{
            // Setup empty values
            baseStats = new UnitStats();

            // setTemplateStats replaces baseStats, so the overrides must run after it. Swapping
            // these two calls would let the template wipe out the overrides.
            setTemplateStats(parsedRegiment, regimentFactory);

			setBaseStats(parsedRegiment);

			// parsedRegiment.items must be non-null. The item lookups are deferred until Items is
			// enumerated.
			setItems(parsedRegiment.items, itemFactory);

			timestamp = _timestamp;
            availableAt = parsedRegiment.availableAt;
            recoveryPerUnit = parsedRegiment.recoveryPerUnit;
		}

		/// <summary>
		/// Deserializes the JSON, then delegates to the main constructor.
		/// </summary>
		public UserRegimentJsonParser(string regimentJson, ItemFactory itemFactory,
            IUnitDefinitionFactory templateFactory, long _timestamp = 0)
            : this(JsonMapper.ToObject<NewParsedUserRegiment>(regimentJson),
                    itemFactory, templateFactory, _timestamp)
		{
		}

		private void setBaseStats(NewParsedUserRegiment parsedRegiment)
		{
			// parsedRegiment.stats must be non-null, since every check reads it. Fields still at
			// the sentinel keep the template's value.
			if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.attackRating))
            {
                baseStats.Attack = parsedRegiment.stats.attackRating;
            }
            
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.criticalChance))
            {
                baseStats.CriticalHitChance = parsedRegiment.stats.criticalChance;
            }
            
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.criticalBonus))
            {
                baseStats.CriticalHitBonusDamage = parsedRegiment.stats.criticalBonus;
            }
            
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.maxA))
            {
                baseStats.DamageMax = parsedRegiment.stats.maxA;
            }
            
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.minA))
            {
                baseStats.DamageMin = parsedRegiment.stats.minA;
            }
            
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.armor))
            {
                baseStats.Defense = parsedRegiment.stats.armor;
            }
            
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.hp))
            {
                baseStats.HP = parsedRegiment.stats.hp;
            }
            
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.move))
            {
                baseStats.Movement = parsedRegiment.stats.move;
            }
            
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.range))
            {
                baseStats.Range = parsedRegiment.stats.range;
            }
            
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.resistance))
            {
                baseStats.Resist = parsedRegiment.stats.resistance;
            }
            
            // The top-level stackSize is applied first and stats.stackSize second, so when both
            // are defined the stats value wins. For example, 20 and 15 give 15.
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stackSize))
            {
                baseStats.StackSize = parsedRegiment.stackSize;
            }
            
            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.stackSize))
            {
                baseStats.StackSize = parsedRegiment.stats.stackSize;
            }

            if (parsedRegiment.stats.IsDefined(parsedRegiment.stats.decimate))
            {
                baseStats.DecimateBonus = parsedRegiment.stats.decimate;
            }
            
            // The ability list is always replaced, even when the regiment names no abilities.
            setAbilities(parsedRegiment);
        }

		private void setAbilities(NewParsedUserRegiment parsedRegiment)
		{
			// An unrecognised or null defaultAbility leaves the list empty before the extra
			// abilities are added.
			List<AbilityTypes> abilities = new List<AbilityTypes>();

            if (parsedRegiment.defaultAbility == "PhysicalAttack")
            {
                abilities = new List<AbilityTypes>() { AbilityTypes.PhysicalAttack };
            }
            else if (parsedRegiment.defaultAbility == "MagicalAttack")
            {
                abilities = new List<AbilityTypes>() { AbilityTypes.MagicalAttack };
            }
            else if (parsedRegiment.defaultAbility == "PhysicalAttackArcher")
            {
                // PhysicalAttackArcher gets the same PhysicalAttack ability as melee units.
                abilities = new List<AbilityTypes>() { AbilityTypes.PhysicalAttack };
            }

            // parsedRegiment.abilities must be non-null. Unknown names are skipped, repeated names
            // are added again, and LightningNova becomes Nova.
            foreach (var ability in parsedRegiment.abilities)
            {
                switch (ability)
                {
                    case "PushBack":
                        abilities.Add(AbilityTypes.PushBack);
                        break;
                    case "LanceDance":
                        abilities.Add(AbilityTypes.LanceDance);
                        break;
                    case "Nova":
                        abilities.Add(AbilityTypes.Nova);
                        break;
                    case "LightningNova":
                        abilities.Add(AbilityTypes.Nova);
                        break;
                    case "RainOfFire":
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

            baseStats.Abilities = abilities;
        }

		/// <summary>
		/// Lazily maps each id through itemFactory.getItem. The lookup runs every time Items is
		/// enumerated, which finalStats and finalView each do once before caching.
		/// </summary>
		private void setItems(IEnumerable<string> itemIds, ItemFactory itemFactory)
		{
			Items = itemIds.Select((itemId) =>
			{
				return itemFactory.getItem(itemId);
			});
		}

		private void setTemplateStats(NewParsedUserRegiment parsedRegiment, IUnitDefinitionFactory regimentFactory)
		{
			// Looks up the template by the regiment's name and level. With UnitTemplateJsonParser,
			// a level of 0 or below, or an unknown pair, gives a default definition.
			var templateRegiment = regimentFactory.getUnitDefinition(parsedRegiment.name, parsedRegiment.level);
            baseStats = new UnitStats(templateRegiment.BattleDefinition);
            baseView = new UnitViewDefinition(templateRegiment.ViewDefinition);
            baseView.Level = parsedRegiment.level;
		}

		/// <summary>
		/// Caches the same way as the base class, but applies regeneration after the items. The
		/// items therefore see the full stack size, and the reduction uses the item-adjusted size.
		/// </summary>
		public override IUnitStats finalStats()
		{
			if (cachedFinalStats == null)
			{
				cachedFinalStats = applyStacksizeRegeneration(ApplyItems(baseStats));
			}

			return cachedFinalStats;
		}

		IUnitStats applyStacksizeRegeneration(IUnitStats stats)
		{
			int originalSize = stats.StackSize;
			UnitStats newStats = new UnitStats(stats);
			// The units still recovering are ceil((availableAt - timestamp) / recoveryPerUnit).
			// For example, stack 10, availableAt 1000, timestamp 975 and recoveryPerUnit 10 give
			// ceil(2.5) = 3, so 7 units remain. Max keeps the result at 0 or above. Min keeps it
			// at the original size when timestamp is past availableAt, where the count goes
			// negative.
			newStats.StackSize = Math.Min(originalSize, Math.Max(0, originalSize - (int)Math.Ceiling((float)((float)(availableAt - timestamp) / (float)recoveryPerUnit))));
			// When recoveryPerUnit is 0 or below, the original size replaces the result of the
			// division above.
			if(recoveryPerUnit <= 0)
			{
				newStats.StackSize = originalSize;
			}
			return newStats;
		}
	}
}
