/*
 * Builds a user regiment from parsed JSON on top of a unit template. The constructor copies the
 * template's stats and view for the regiment's name and level, then overwrites any stats the JSON
 * defines. It rebuilds the ability set from the listed names, resolves item ids through the
 * ItemFactory, and stores the timing values. When final stats are first read, the items are
 * applied, and then the stack size is cut by the units still recovering, from availableAt, the
 * supplied timestamp and recoveryPerUnit. The base class caches the result.
 */
using BattleExtension.Configuration;

namespace BattleExtension.Configuration
{
    using System.Collections.Generic;
    using HeroLinq;
    using BattleExtension.Enumerations;
    using System;
    using Alsanor.LitJSON;

    public class UserRegimentJsonParser : UserRegiment
    {
        /// <summary>
        /// These three fields are used only by applyStacksizeRegeneration, which runs when final
        /// stats are first read, after construction ends. With the default timestamp of 0, the
        /// whole availableAt value counts as remaining time.
        /// </summary>
        private long timestamp;
        private long availableAt;
        private int recoveryPerUnit;

        public UserRegimentJsonParser(NewParsedUserRegiment parsedRegiment, ItemFactory itemFactory, IUnitDefinitionFactory regimentFactory, long _timestamp = 0)
        {
            baseStats = new UnitStats();
            // Must run before setBaseStats. It replaces baseStats with a copy built from the
            // template, and the JSON values then override that copy rather than the reverse.
            setTemplateStats(parsedRegiment, regimentFactory);

            setBaseStats(parsedRegiment);
            setItems(parsedRegiment.items, itemFactory);

            timestamp = _timestamp;
            availableAt = parsedRegiment.availableAt;
            recoveryPerUnit = parsedRegiment.recoveryPerUnit;
            
        }

        /// <summary>
        /// Parses the JSON text into a NewParsedUserRegiment and delegates to the main constructor.
        /// </summary>
        public UserRegimentJsonParser(string regimentJson, ItemFactory itemFactory, IUnitDefinitionFactory templateFactory, long _timestamp = 0) : this(JsonMapper.ToObject<NewParsedUserRegiment>(regimentJson), itemFactory, templateFactory, _timestamp)
        {
        }

        private void setBaseStats(NewParsedUserRegiment parsedRegiment)
        {
            // With no stats object, the template stats stay as they are and only the abilities are
            // rebuilt.
            if (parsedRegiment.stats == null)
            {
                setAbilities(parsedRegiment);
                return;
            }

            // Each stat is overwritten only when IsDefined accepts the parsed value. Otherwise the
            // template value is kept.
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

            // Stack size is checked twice, first from the regiment's top-level stackSize and then
            // from stats.stackSize. When both are defined, stats.stackSize wins because it is
            // assigned last.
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

            setAbilities(parsedRegiment);
        }

        /// <summary>
        /// Builds a new ability set and replaces baseStats.Abilities entirely, so the template's
        /// abilities are dropped. The default ability name picks one attack slot, and a name that
        /// matches none of them sets no default attack.
        /// </summary>
        private void setAbilities(NewParsedUserRegiment parsedRegiment)
        {
            var abiltiesDef = new AbilitiesDefinition();
            if (parsedRegiment.defaultAbility == "PhysicalAttack")
            {
                abiltiesDef.PhysicalAttack = new AbilityDefinition(AbilityTypes.PhysicalAttack, 1);
            }
            else if (parsedRegiment.defaultAbility == "MagicalAttack")
            {
                abiltiesDef.MagicalAttack = new AbilityDefinition(AbilityTypes.MagicalAttack, 1);
            }
            else if (parsedRegiment.defaultAbility == "PhysicalAttackArcher")
            {
                // PhysicalAttackArcher fills the same PhysicalAttack slot as PhysicalAttack.
                abiltiesDef.PhysicalAttack = new AbilityDefinition(AbilityTypes.PhysicalAttack, 1);
            }

            // Names must match exactly. Unknown names are skipped, and a repeated name just sets
            // the same slot again. A null abilities list makes the foreach throw
            // NullReferenceException.
            foreach(var ability in parsedRegiment.abilities)
            {
                switch(ability)
                {
                    case "PushBack":
                        abiltiesDef.PushBack = new AbilityDefinition(AbilityTypes.PushBack, 1);
                        break;
                    case "LanceDance":
                        abiltiesDef.LanceDance = new AbilityDefinition(AbilityTypes.LanceDance, 1);
                        break;
                    case "Nova":
                        abiltiesDef.Nova = new AbilityDefinition(AbilityTypes.Nova, 1);
                        break;
                    case "LightningNova":
                        // LightningNova fills the Nova slot with the Nova type.
                        abiltiesDef.Nova = new AbilityDefinition(AbilityTypes.Nova, 1);
                        break;
                    case "RainOfFire":
                        abiltiesDef.RainOfFire = new AbilityDefinition(AbilityTypes.RainOfFire, 1);
                        break;
                    case "BattlefieldControl":
                        abiltiesDef.BattlefieldControl = new AbilityDefinition(AbilityTypes.BattlefieldControl, 1);
                        break;
                    case "Retribution":
                        abiltiesDef.Retribution = new AbilityDefinition(AbilityTypes.Retribution, 1);
                        break;
                    case "DualShot":
                        abiltiesDef.DualShot = new AbilityDefinition(AbilityTypes.DualShot, 1);
                        break;
                    case "ExplodeOnDeath":
                        // Typed definitions are built with zero values and a last argument of 1.
                        // For the classes shown, that 1 is Count; for example, ExplodeOnDeath gets
                        // DamageMin 0, DamageMax 0 and Count 1.
                        abiltiesDef.ExplodeOnDeath = new ExplodeOnDeathDefinition(0,0,1);
                        break;
                    case "MortarAbility":
                        // For Mortar, the 1 sits fifth as Count, and ReloadTurns 0 follows it.
                        abiltiesDef.Mortar = new MortarDefinition(0, 0, 0, 0, 1, 0);
                        break;
                    case "CripplingShot":
                        abiltiesDef.CripplingShot = new CripplingShotDefinition(0, 0, 1);
                        break;
                    case "FuriousWhirlwind":
                        abiltiesDef.FuriousWhirlwind = new FuriousWhirlwindDefinition(0, 1);
                        break;
                    case "Rush":
                        abiltiesDef.Rush = new RushDefinition(0, 0, 1);
                        break;
                    case "Evasion":
                        abiltiesDef.Evasion = new EvasionDefinition(0, 1);
                        break;
                    case "CounterShock":
                        abiltiesDef.CounterShock = new CounterShockDefinition(0, 0, 1);
                        break;
                    case "ProtectedFlanks":
                        abiltiesDef.ProtectedFlanks = new ProtectedFlanksDefinition(0, 1);
                        break;
                    case "LightningAttack":
                        abiltiesDef.LightningAttack = new LightningAttackDefinition(0, false, 1);
                        break;
                    case "MonsterSlayer":
                        abiltiesDef.MonsterSlayer = new MonsterSlayerDefinition(0, 0, 1);
                        break;
                    case "Lock":
                        abiltiesDef.Lock = new LockDefinition(0, 0, 0, 1);
                        break;
                    case "MasterOfPlains":
                        abiltiesDef.MasterOfPlains = new MasterOfPlainsDefinition(0, 1);
                        break;
                    case "HealingPresence":
                        abiltiesDef.HealingPresence = new HealingPresenceDefinition(0, 1);
                        break;
                    case "TreeOfHealing":
                        abiltiesDef.TreeOfHealing = new TreeOfHealingDefinition(0, 0, 0, 0, 1);
                        break;
                    case "Devour":
                        abiltiesDef.Devour = new DevourDefinition(0, 1);
                        break;
                    case "Slam":
                        abiltiesDef.Slam = new SlamDefinition(0, 0, 1);
                        break;
                    case "DeviousStrike":
                        abiltiesDef.DeviousStrike = new DeviousStrikeDefinition(0, 0, 0, 1);
                        break;
                    case "Weakness":
                        abiltiesDef.Weakness = new WeaknessDefinition(0, 0, 0, 1);
                        break;
                    case "TreeOfCorruption":
                        abiltiesDef.TreeOfCorruption = new TreeOfCorruptionDefinition(0, 0, 0, 0, 1);
                        break;
                    case "ThickSkin":
                        abiltiesDef.ThickSkin = new ThickSkinDefinition(0, 1);
                        break;
                    case "DeviousStep":
                        abiltiesDef.DeviousStep = new DeviousStepDefinition(0, 0, 1);
                        break;
                    case "MagicalAura":
                        abiltiesDef.MagicalAura = new MagicalAuraDefinition(0, 1);
                        break;
                    case "BloodFrenzy":
                        abiltiesDef.BloodFrenzy = new BloodFrenzyDefinition(0, 0, 1);
                        break;
                    case "TaintingPresence":
                        abiltiesDef.TaintingPresence = new TaintingPresenceDefinition(0, 1);
                        break;
                }
            }
            baseStats.Abilities = abiltiesDef;
        }
        
        /// <summary>
        /// Maps each item id through itemFactory.getItem. The resulting sequence is what ApplyItems
        /// folds the stats and view through.
        /// </summary>
        private void setItems(IEnumerable<string> itemIds, ItemFactory itemFactory)
        {
            Items = itemIds.Select(itemId => itemFactory.getItem(itemId));
        }
        
        private void setTemplateStats(NewParsedUserRegiment parsedRegiment, IUnitDefinitionFactory regimentFactory)
        {
            // With UnitTemplateJsonParser, a level of 0 or an unknown name and level pair yields
            // default stats and view.
            IUnitDefinition templateDefinition = regimentFactory.getUnitDefinition(parsedRegiment.name, parsedRegiment.level);
            baseStats = new UnitStats(templateDefinition.BattleDefinition);
            // A new UnitViewDefinition is built from the template view, so setting Level below
            // leaves the shared template object unchanged.
            baseView = new UnitViewDefinition(templateDefinition.ViewDefinition);
            baseView.Level = parsedRegiment.level;
        }

        /// <summary>
        /// Uses the same caching as the base class, with stack regeneration run after the items, so
        /// item effects on StackSize are counted before recovering units are subtracted.
        /// </summary>
        public override IUnitStats finalStats()
        {
            if (cachedFinalStats == null)
            {

                cachedFinalStats = applyStacksizeRegeneration(ApplyItems(baseStats));
            }
            return cachedFinalStats;
        }

        /// <summary>
        /// Returns a new UnitStats built from stats, with StackSize reduced by the units still
        /// recovering.
        /// </summary>
        private IUnitStats applyStacksizeRegeneration(IUnitStats stats)
        {
            int stackSize = stats.StackSize;

            UnitStats newStats = new UnitStats(stats);
            // No reduction happens when recoveryPerUnit is 0 or below, which also avoids dividing
            // by zero, or when availableAt is already behind timestamp.
            if (recoveryPerUnit <= 0 || availableAt - timestamp < 0)
            {
                newStats.StackSize = stackSize;
            } else {
                // Missing units are the remaining time divided by recoveryPerUnit, rounded up. For
                // example, availableAt 1000, timestamp 950 and recoveryPerUnit 20 give 50/20 =
                // 2.5, so 3 units are missing and a stack of 10 becomes 7. Equal times give 0
                // missing.
                int missingUnits = (int)Math.Ceiling((float)(availableAt - timestamp) / recoveryPerUnit);
                // Max clamps at 0 when more units are missing than the stack holds; for example,
                // 12 missing from a stack of 10 leaves 0.
                newStats.StackSize = Math.Min(stackSize, Math.Max(0, stackSize - missingUnits));
            }

            return newStats;
        }
    }
}
