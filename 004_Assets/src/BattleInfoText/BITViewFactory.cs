/*
 * Turns battle events into queued info-text entries. Each static helper builds the matching
 * display-info object and enqueues it on the given BITQueue, together with the renderer key that
 * selects its viewer prefab. The order of the Enqueue calls is the order in which the entries
 * later play. Some helpers filter first, so one call may add nothing, one entry or several.
 */
namespace BattleInfoText
{
	using System.Collections.Generic;
	using System.Collections;
	using UnityEngine;
	using BattleInfoText.Types;
    using BattleInfoText.Viewers;
    using HeroUI.Presenter.Objects;
	using BattleLogic;
    using HeroLinq;
    using BattleLogic.Units;
    using BattleLogic.Abilities;
    using System;
    using BattleExtension.Enumerations;

    public static class Generators
    {
        /// <summary>
        /// Only damage parts of these types get a bonus-damage line; parts of other types are
        /// skipped.
        /// </summary>
        private static List<DamagePartType> DamagePartTypeWhiteList = new List<DamagePartType>(){
            DamagePartType.Decimate,
            DamagePartType.Height,
            DamagePartType.Absorbed,
            DamagePartType.SwampDamage,
            DamagePartType.Evasion,   
            DamagePartType.ProtectedFlanks, 
            DamagePartType.Lightning,
            DamagePartType.Lock,
            DamagePartType.Weakness,
            DamagePartType.BloodFrenzy,
            DamagePartType.ThickSkin,
            DamagePartType.DeviousStep,
            DamagePartType.MagicalAura
            
        };

        /// <summary>
        /// Enqueues the base hit first, then the qualifying damage parts, then the qualifying post
        /// multipliers, so they play in that order.
        /// </summary>
        public static void AddAttackToQueue(UnitAttackedEvent attack, BITQueue queue)
        {
            // Zero or negative base damage adds no main line, though bonus parts may still be
            // shown.
            if (attack.BaseDamage > 0)
            {
                // Critical hits carry both the base and the crit amount and use the crit viewer
                // key.
                if (attack.Critical)
                {
                    BITCritDamageInfo damageInfo = new BITCritDamageInfo(attack.BaseDamage, attack.Type, attack.CritDamage);
                    queue.Enqueue(damageInfo, "UnitCritDamage");
                }
                else
                {
                    BITDamageInfo damageInfo = new BITDamageInfo(attack.BaseDamage, attack.Type);
                    queue.Enqueue(damageInfo, "UnitDamage");
                }
            }

            foreach (DamagePart part in attack.DamageParts)
            {
                // A part is shown only when both the whitelist and BITBonusDamageInfo.CanShow
                // accept it.
                if (DamagePartTypeWhiteList.Contains(part.Type) && BITBonusDamageInfo.CanShow(part))
                {
                    BITBonusDamageInfo damageInfo = new BITBonusDamageInfo(part, attack.Type);
                    queue.Enqueue(damageInfo, "GenericBonusDamage");
                }
            }

            foreach (DamageMultiplier multi in attack.PostMultipliers)
            {
                // Of the post multipliers, only these two types are considered.
                if (multi.Type == DamagePartType.MasterOfPlains || multi.Type == DamagePartType.Rush)
                {
                    if (BITBonusDamageInfo.CanShow(multi))
                    {
                        BITBonusDamageInfo damageInfo = new BITBonusDamageInfo(multi, attack.Type);
                        queue.Enqueue(damageInfo, "GenericBonusDamage");
                    }
                }
            }
        }

        /// <summary>
        /// Adds at most one entry. Effects are checked in order, and the first fire or
        /// battlefield-control effect wins. The swamp hint is used only when no such effect exists
        /// and the tile is a concrete Tile marked Hindering.
        /// </summary>
        public static void AddMovementHinderedToQueue(BattleLogic.Tiles.ITile tile, System.Collections.Generic.IEnumerable<BattleLogic.Effects.TerrainEffect> effects, BITQueue queue)
        {
            foreach(var effect in effects)
            {
                if (effect is BattleLogic.Effects.FireEffect)
                {
                    BITMoveStoppedFireInfo damageInfo = new BITMoveStoppedFireInfo();
                    queue.Enqueue(damageInfo, "GenericIconText");
                    return;
                }
                else if (effect is BattleLogic.Effects.BattleFieldControlEffect)
                {
                    BITMoveStoppedZOCInfo damageInfo = new BITMoveStoppedZOCInfo();
                    queue.Enqueue(damageInfo, "GenericIconText");
                    return;
                }
            }
            
            if (tile is BattleLogic.Tiles.Tile && (tile as BattleLogic.Tiles.Tile).Hindering)
            {
                BITMoveStoppedSwampInfo damageInfo = new BITMoveStoppedSwampInfo();
                queue.Enqueue(damageInfo, "GenericIconText");
            }            
        }


        /// <summary>
        /// Uses the generic icon-text viewer, whereas AddPortraitRecover shows the same info type
        /// in the portrait.
        /// </summary>
        public static void AddRecoveredUnits(int units, BITQueue queue)
        {
            BITRecoveredUnitsInfo recoverdInfo = new BITRecoveredUnitsInfo(units);
            queue.Enqueue(recoverdInfo, "GenericIconText");
        }

        public static void AddLootCollected(string i18nTitle, BITQueue queue)
        {
            BITLootWagonTextInfo collectedInfo = new BITLootWagonTextInfo(i18nTitle);
            queue.Enqueue(collectedInfo, "LootWagon");
        }

        public static void AddLootFailed(BITQueue queue)
        {
            BITLootWagonTextFail failedInfo = new BITLootWagonTextFail();
            queue.Enqueue(failedInfo, "LootWagonFail");
        }

        public static void AddMortarCharging(BITQueue queue)
        {
            queue.Enqueue(new BITMortarChargingInfo(), "MortarInfo");
        }

        /// <summary>
        /// Builds a fire or corruption damage line from the event; BITFireDamageInfo decides the
        /// title from the event type.
        /// </summary>
        public static void AddDamageToQueue(DamageReceivedEvent gameEvent, BITQueue queue)
        {
            BITFireDamageInfo damageInfo = new BITFireDamageInfo(gameEvent);
            queue.Enqueue(damageInfo, "GenericBonusDamage");
        }

        /// <summary>
        /// Both rule helpers use the rule-text viewer; this one takes an invalid-action reason, the
        /// next one a rule string.
        /// </summary>
        public static void AddInvalidActionRuleToQueue(InvalidActionType reason, BITQueue queue)
        {
            BITRuleTextInfo ruleTextInfo = new BITRuleTextInfo(reason);
            queue.Enqueue(ruleTextInfo, "UnitRuleText");
        }
        
        public static void AddRuleToQueue(string rule, BITQueue queue)
        {
            BITRuleTextInfo ruleTextInfo = new BITRuleTextInfo(rule);
            queue.Enqueue(ruleTextInfo, "UnitRuleText");
        }

        public static void AddResourceToQueue(IResourcePresenter resource, bool grant, BITQueue queue)
        {
            BITResourceInfo info = new BITResourceInfo(resource, grant);
            queue.Enqueue(info, "Resource");
        }

        public static void AddUsedAbilityToQueue(AbilityTypes ability, BITQueue queue)
        {
            BITAbilityUsedInfo usedAbility = new BITAbilityUsedInfo(ability);
            queue.Enqueue(usedAbility, "GenericIconText");
        }


        /// <summary>
        /// Zero or negative XP adds nothing.
        /// </summary>
        public static void AddXPToQueue(int xp, BITQueue queue)
        {
            if (xp > 0)
            {
                var gainedXPInfo = new BITXPInfo(xp);
                queue.Enqueue(gainedXPInfo, "PortraitXPText");
            }
        }


        /// <summary>
        /// Destroyed and recovered counts both go to the portrait stack-size viewer key.
        /// </summary>
        public static void AddPortraitStacksize(int units, BITQueue queue)
        {
            queue.Enqueue(new BITDestroyedUnitsInfo(units), "PortraitStacksize");
        }

        public static void AddPortraitRecover(int units, BITQueue queue)
        {
            queue.Enqueue(new BITRecoveredUnitsInfo(units), "PortraitStacksize");
        }
    }
}
