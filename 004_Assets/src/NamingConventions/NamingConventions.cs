/*
 * Builds localization keys by joining ids, enum names or numbers with fixed prefixes and suffixes,
 * so that callers can look up the text later. A few methods instead return finished text by
 * passing such keys through LocalizationManager. Ability keys are built in two steps: AbilityType
 * classifies an IAbility by its runtime type into an AbilityTypes value, and the AbilityTitle and
 * AbilityDescription overloads turn that value into a key, with Nova remapped to another name.
 * Stat keys come from switches over StatType, and the stat description key reuses the title
 * switch. No method writes any field.
 */
using System;
using UnityEngine;
using HeroUI.Presenter.Objects;
using BattleLogic;
using BattleLogic.Abilities;
using BattleExtension.Enumerations;
namespace NamingConventions
{
    public static class Localization
    {
        public const string INVENTORY_EQUIP        = "Inventory_Btn_Equip";
        public const string INVENTORY_UNEQUIP    = "Inventory_Btn_Unequip";

        public const string INVASION_BEING_ATTACKED = "Invasion_Being_Attacked";
        public const string INVASION                = "Invasion";
        public const string CHALLENGE                = "Challenge";
        public const string CHALLENGE_ATTACK         = "Challenge_Attack";
        public const string BANDIT                  = "Bandit";
        public const string BANDIT_AVAILABLE      = "Bandit_Available";
        public const string BANDIT_ATTACK        = "Bandit_Attack";
        
        public const string BRACKET_CHANGED_POPUP_HEADLINE    = "Bracket_Changed_Popup_Headline";
        public const string BRACKET_CHANGED_POPUP_TITLE        = "Bracket_Changed_Popup_Title";
        public const string BRACKET_CHANGED_POPUP_DESCRIPTION = "Bracket_Changed_Popup_Description";

        public const string SEASON_QUALIFIED_POPUP_HEADLINE    = "Season_Qualified_Popup_Headline";
        public const string SEASON_QUALIFIED_POPUP_TITLE        = "Season_Qualified_Popup_Title";
        public const string SEASON_QUALIFIED_POPUP_DESCRIPTION = "Season_Qualified_Popup_Description";
        public const string NEW_SEASON_POPUP_TITLE = "LeaderboardPopup_SeasonStart_Title";
        public const string NEW_SEASON_POPUP_DESCRIPTION = "LeaderboardPopup_SeasonStart_Description";

        /// <summary>
        /// Like the constants above, these hold keys, not display text; being static fields, they
        /// can be reassigned at run time.
        /// </summary>
        public static string SlotUnlockGoal = "Slot_Unlock_Goal";
        public static string BuySlot = "Buy_Slot";
        
        public static string Button_Start_Expedition = "Button_Start_Expedition";
        public static string Button_Finish_Expedition = "Button_Finish_Expedition";
        public static string Button_Collect_Expedition = "Button_Collect_Expedition";
        public static string Expedition_XP_Reward = "Expedition_XP_Reward";
        
        public static string BuySlotPopupTitle = "Buy_Slot_Popup_Title";
        public static string BuySlotPopupDescription = "Buy_Slot_Popup_Description";
        public static string BuySlotPopupButton = "Buy_Slot_Popup_Button";
        
        public static string Expedition_Timer_Name = "Expedition_Timer_Name";
        public static string Expedition_Timer_Name_Claim = "Expedition_Timer_Name_Claim";
        public static string Expedition_POI_Claim = "Expedition_POI_Claim";
        
        public static string Start_Expedition_Failed_Title = "Start_Expedition_Failed_Title";
        public static string Start_Expedition_Failed_Subtitle = "Start_Expedition_Failed_Subtitle";
        public static string Unlock_Slot_Failed_Title = "Unlock_Slot_Failed_Title";
        public static string Unlock_Slot_Failed_Subtitle = "Unlock_Slot_Failed_Subtitle";
        public static string Collect_Expedition_Failed_Title = "Collect_Expedition_Failed_Title";
        public static string Collect_Expedition_Failed_Subtitle = "Collect_Expedition_Failed_Subtitle";
        public static string Expedition_Timer_Label = "Expedition_Timer_Label";
        
        public static string Expedition_Screen_Title = "Expedition_Screen_Title";
        public static string Expedition_Screen_Group = "Expedition_Screen_Group";
        public static string Expedition_Screen_Rewards = "Expedition_Screen_Rewards";


        // Province names
        public static string ProvinceTitle(string provinceId)
        {
            // Most id-based helpers below only append a suffix such as "_title" or "_description".
            // The same id passed to ProvinceTitle, ItemTitle or QuestTitle therefore yields the
            // identical key, and keys for different kinds of content stay apart only if their ids
            // differ.
            return provinceId + "_title";
        }


        // Regiment names
        public static string RegimentPlaceHolderTitle(string regimentID)
        {
            return regimentID + "_title";
        }
        
        public static string RegimentNarrative(string regimentID)
        {
            return regimentID + "_Shop_description";
        }

        // Rank
        public static string LocalizedRegimentRank(UnitTypes unitType, int level)
        {
            return LocalizedRegimentRankAsNumber(level);
        }

        // Rank
        public static string LocalizedRegimentNextRank(string regimentNextRankKey)
        {
            // Returns finished text, not a key: the rank key is localized first, and that text is
            // passed as the argument to the "Barracks_Next_Rank" format.
            return LocalizationManager.GetLocalizedStringWithFormat("Barracks_Next_Rank", 
                LocalizationManager.GetLocalizedString(regimentNextRankKey)
                );
        }

        // Rank
        public static string LocalizedRegimentRankAsNumber(int level)
        {
            // Produces localized text with the level formatted in, rather than a key.
            return LocalizationManager.GetLocalizedStringWithFormat("Unit_Rank_WithLevel", level);
        }

        // MaxRankReached
        public static string LocalizedRegimentMaxRankReached(string regimentName)
        {
            // The regimentName argument is treated as a key and localized before it is placed into
            // the maximum-level message.
            return LocalizationManager.GetLocalizedStringWithFormat("Battle_Regiment_Maximum_Level", LocalizationManager.GetLocalizedString(regimentName));
        }

        // Level
        public static string LocalizedItemLevel(int level)
        {
            return LocalizationManager.GetLocalizedStringWithFormat("Unit_Item_Level", level);
        }

        // ClassDescription
        public static string ClassDescription(string className)
        {
            return "ClassDescription_" + className;
        }

        // Formation
        public static string RegimentFormation(string formationName)
        {
            return "formation_" + formationName;
        }

        // Attack
        public static string RegimentAttack(string attackType)
        {
            return "Barracks_Unit_Stats_Damage_" + attackType;
        }

        /// <summary>
        /// Checks run top to bottom, and the first match wins. Because "is" also matches
        /// subclasses, a derived type must be tested before any type it derives from, so moving a
        /// check can change the result. A null ability, or any type without a check here, returns
        /// null.
        /// </summary>
        public static AbilityTypes? AbilityType(IAbility ability)
        {
            if (ability is Nova) return AbilityTypes.Nova;
            if (ability is DualShot) return AbilityTypes.DualShot;
            if (ability is PushBack) return AbilityTypes.PushBack;
            if (ability is LanceDance) return AbilityTypes.LanceDance;
            if (ability is RainOfFire) return AbilityTypes.RainOfFire;
            if (ability is LightningAttackAbility)
            {
                var lightningAttack = ability as LightningAttackAbility;
                // The lightning ability is split on its base damage type: Magical gives
                // MagicalAttack, and any other value gives PhysicalAttack.
                if (lightningAttack.BaseDamageType == DamageType.Magical)
                    return AbilityTypes.MagicalAttack;
                return AbilityTypes.PhysicalAttack;
            }
            // Together with the lightning check above, these two are the only checks that return
            // MagicalAttack or PhysicalAttack, so several classes share those values and their
            // keys.
            if (ability is MagicalAttackAbility) return AbilityTypes.MagicalAttack;
            if (ability is AttackAbility) return AbilityTypes.PhysicalAttack;
            if (ability is Retribution) return AbilityTypes.Retribution;
            if (ability is CripplingShotAbility) return AbilityTypes.CripplingShot;
            if (ability is FuriousWhirlwindAbility) return AbilityTypes.FuriousWhirlwind;
            if (ability is EvasionAbility) return AbilityTypes.Evasion;
            if (ability is RushAbility) return AbilityTypes.Rush;
            if (ability is CounterShockAbility) return AbilityTypes.CounterShock;
            if (ability is ProtectedFlanksAbility) return AbilityTypes.ProtectedFlanks;
            // The enum name differs from the class name here. Since the enum name is what later
            // becomes the key, a ZoneOfControl ability gets "BattlefieldControl_title".
            if (ability is ZoneOfControl) return AbilityTypes.BattlefieldControl;
            if (ability is MonsterSlayerAbility) return AbilityTypes.MonsterSlayer;
            if (ability is LockAbility) return AbilityTypes.Lock;
            if (ability is MasterOfPlains) return AbilityTypes.MasterOfPlains;
            if (ability is HealingPresence) return AbilityTypes.HealingPresence;

            if (ability is TreeOfHealingAbility) return AbilityTypes.TreeOfHealing;
            if (ability is DevourAbility) return AbilityTypes.Devour;
            if (ability is SlamAbility) return AbilityTypes.Slam;
            if (ability is DeviousStrikeAbility) return AbilityTypes.DeviousStrike;
            if (ability is WeaknessAbility) return AbilityTypes.Weakness;
            if (ability is TreeOfCorruptionAbility) return AbilityTypes.TreeOfCorruption;
            if (ability is ThickSkinAbility) return AbilityTypes.ThickSkin;
            if (ability is DeviousStepAbility) return AbilityTypes.DeviousStep;
            if (ability is MagicalAuraAbility) return AbilityTypes.MagicalAura;
            if (ability is BloodFrenzyAbility) return AbilityTypes.BloodFrenzy;
            if (ability is TaintingPresenceAbility) return AbilityTypes.TaintingPresence;
            return null;
        }

        /// <summary>
        /// Nova is the one value whose key is not its own name: it maps to "LightningNova_title".
        /// Every other value uses its enum name, so Rush gives "Rush_title". A null value's
        /// ToString is empty, so the result is just "_title". The nested calls bind to the string
        /// overload because their argument is a string.
        /// </summary>
        public static string AbilityTitle(AbilityTypes? abilityType)
        {
            if (abilityType.HasValue)
            {
                switch(abilityType.Value)
                {
                    case AbilityTypes.Nova:
                        return AbilityTitle("LightningNova");
                }
            }  
            
            return AbilityTitle(abilityType.ToString());
        }

        // Ability
        public static string AbilityTitle(IAbility ability)
        {
            // Unlike the AbilityTypes? overload, an ability that AbilityType cannot classify
            // yields an empty string rather than a bare suffix.
            var abilityType = NamingConventions.Localization.AbilityType(ability);
            if (abilityType.HasValue)
            {
                return NamingConventions.Localization.AbilityTitle(abilityType);
            }

            return string.Empty;
        }

        public static string AbilityTitle(string abilityID)
        {
            return abilityID + "_title";
        }

        /// <summary>
        /// Follows the same rule as AbilityTitle: Nova gives "LightningNova_description", every
        /// other value gives its enum name plus "_description", and null gives "_description"
        /// alone.
        /// </summary>
        public static string AbilityDescription(AbilityTypes? abilityType)
        {
            if (abilityType.HasValue)
            {
                switch(abilityType.Value)
                {
                    case AbilityTypes.Nova:
                        return AbilityDescription("LightningNova");
                }
            }
            return AbilityDescription(abilityType.ToString());
        }

        public static string AbilityDescription(IAbility ability)
        {
            // Returns an empty string when the ability has no AbilityTypes mapping.
            var abilityType = NamingConventions.Localization.AbilityType(ability);
            if (abilityType.HasValue)
            {
                return NamingConventions.Localization.AbilityDescription(abilityType);
            }
            return string.Empty;
        }

        public static string AbilityDescription(string abilityID)
        {
            return abilityID + "_description";
        }

        // Items
        public static string ItemTitle(string itemId)
        {
            return itemId + "_title";
        }
        public static string ItemDescription(string itemId)
        {
            return itemId + "_description";
        }
        
        public static string RegimentUpgradeTitle(string regimentUpgradeID)
        {
            return regimentUpgradeID + "_title";
        } 
        
        public static string RegimentUpgradeDescription(string regimentUpgradeID)
        {
            return regimentUpgradeID + "_description";
        }

        public static string RegimentUpgradeBonusDescription(RegimentUpgradeType _UpgradeType)
        {
            // Lower-cases the whole enum name, so a member named SomeBonus gives
            // "somebonus_bonusdescription". Unlike the other enum-based keys here, the key does
            // not keep the member's casing.
            return _UpgradeType.ToString().ToLower() + "_bonusdescription";
        }

        // ItemSlot
        public static string ItemSlot(Slot slot)
        {
            // Uses the Slot member's name, so renaming a member changes the key it looks up; the
            // same holds for every key below built from an enum name.
            return "ItemSlot_" + slot.ToString();
        }

        // ItemGroup
        public static string ItemGroup(string group)
        {
            return "ItemGroup_" + group;
        }

        // Rarity
        public static string Rarity(string rarity)
        {
            return "ItemRarity_" + rarity;
        }

        // ItemWaiting
        public static string ItemWaiting(ItemWaitingType type)
        {
            // The key is exactly the enum member's name, with no prefix or suffix.
            return type.ToString();
        }

        // UnitType
        public static string UnitType(global::UnitType unitType)
        {
            // The global:: qualifier is needed because, inside this class, the name UnitType
            // refers to these methods, which hide the type of the same name. Both enum overloads
            // go through the string overload, which returns its input unchanged, so the key is the
            // bare enum name.
            return UnitType(unitType.ToString());
        }

        public static string UnitType(UnitClass unitClass)
        {
            return UnitType(unitClass.ToString());
        }

        public static string UnitType(string unitType)
        {
            return unitType;
        }

        // UnitTypePlural
        public static string UnitTypePlural(global::UnitType unitType)
        {
            return UnitTypePlural(unitType.ToString());
        }

        public static string UnitTypePlural(UnitClass unitClass)
        {
            return UnitTypePlural(unitClass.ToString());
        }

        public static string UnitTypePlural(string unitType)
        {
            // A plural key is the singular key with "Plural" appended, so "Archer" gives
            // "ArcherPlural".
            return unitType + "Plural";
        }

        // Quests
        public static string QuestTitle(string id)
        {
            return id + "_title";
        }
        public static string QuestDescription(string id)
        {
            return id + "_description";
        }
        public static string QuestCompletion(string id)
        {
            return id + "_completion";
        }

        // Challenges
        public static string ChallengeTitle(string id)
        {
            return id + "_title";
        }
        public static string ChallengeDescription(string id)
        {
            return id + "_description";
        }

        // Tabs of the upgrade tabs in the card deck      
        public static string UpgradeCollectionName(string collectionId)
        {
            return "Barracks_CardCollection_Tab_" + collectionId;
        }

        public static string FeatureTitle(FeatureType featureType)
        {
            // String.Format writes the enum member's name directly before "Title" with no
            // separator, so a member Foo gives "Reward_FooTitle".
            return String.Format("Reward_{0}Title", featureType);
        }

        public static string FeatureTooltip(FeatureType featureType)
        {
            return String.Format("Reward_{0}Tooltip", featureType);
        }

        //Stats
        public static string StatTitle(AffectedStats stat)
        {
            // Logs a deprecation warning on every call, then builds "Stats_" plus the
            // AffectedStats member name.
            DebugLog.Warning("Deprecation: StatTitle (AffectedStats)");
            return "Stats_" + stat;
        }
        public static string StatTitle(StatType stat)
        {
            // Several stats share one key: all three attack power stats give "Stats_Damage", and
            // both critical stats give "Stats_CriticalBonus". Keys do not always match the member
            // name; for example, MovementRange gives "Stats_MovementPoints" and Hitpoints gives
            // "Stats_HP". A new stat therefore needs an explicit case.
            switch (stat)
            {
                case StatType.Armor:
                    return "Stats_Armor";
                case StatType.AttackRange:
                    return "Stats_AttackRange";
                case StatType.MinAttackPower:
                case StatType.MaxAttackPower:
                case StatType.AverageAttackPower:
                    return "Stats_Damage";
                case StatType.CriticalMultiplier:
                case StatType.CriticalBonus:
                    return "Stats_CriticalBonus";
                case StatType.CriticalChance:
                    return "Stats_CriticalChance";
                case StatType.MovementRange:
                    return "Stats_MovementPoints";
                case StatType.Hitpoints:
                    return "Stats_HP";
                case StatType.Resistance:
                    return "Stats_Resistance";
                case StatType.AttackRating:
                    return "Stats_AttackRating";
                case StatType.Decimate:
                    return "Stats_Decimate";
                case StatType.Stacksize:
                    return "Stats_StackSize";
                case StatType.Rank:
                    return "Stats_Rank";
                case StatType.Name:
                    return "Stats_Name";
                case StatType.XP:
                    return "Stats_XP";
                case StatType.DecimateTargets:
                    return "Stats_DecimateTargets";
                case StatType.DamageType:
                    return "Stats_DamageType";
                case StatType.Abilities:
                    return "Stats_Abilities";
                case StatType.CommanderItems:
                    return "Stats_CommanderItems";
                case StatType.ResourceBonus:
                    return "Stats_ResourceBonus";
                case StatType.RecoveryBonus:
                    return "Stats_RecoveryBonus";
                case StatType.XPBonus:
                    return "Stats_XPBonus";
                case StatType.StarLevel:
                    return "Stats_StarLevel";
                case StatType.ClassType:
                    return "Stats_ClassType";
                case StatType.LightningJumpChance:
                    return "Stats_LightningJump";
                case StatType.LightningBonusMinMax:
                    return "Stats_LightningMinMax";
            }
            // Any StatType without a case logs a warning and yields an empty string instead of a
            // key.
            DebugLog.Warning("StatTitle Loca. Unknown stat: {0}", stat);
            return string.Empty;
        }

        public static string StatTitleWithParameters(StatType stat)
        {
            // Follows the StatTitle mapping with the "StatsTitle_" prefix, except that
            // ResourceBonus, RecoveryBonus and XPBonus have no case here. Those three fall through
            // to the warning and the empty result.
            switch (stat)
            {
                case StatType.Armor:
                    return "StatsTitle_Armor";
                case StatType.AttackRange:
                    return "StatsTitle_AttackRange";
                case StatType.MinAttackPower:
                case StatType.MaxAttackPower:
                case StatType.AverageAttackPower:
                    return "StatsTitle_Damage";
                case StatType.CriticalMultiplier:
                case StatType.CriticalBonus:
                    return "StatsTitle_CriticalBonus";
                case StatType.CriticalChance:
                    return "StatsTitle_CriticalChance";
                case StatType.MovementRange:
                    return "StatsTitle_MovementPoints";
                case StatType.Hitpoints:
                    return "StatsTitle_HP";
                case StatType.Resistance:
                    return "StatsTitle_Resistance";
                case StatType.AttackRating:
                    return "StatsTitle_AttackRating";
                case StatType.Decimate:
                    return "StatsTitle_Decimate";
                case StatType.Stacksize:
                    return "StatsTitle_Stacksize";
                case StatType.Rank:
                    return "StatsTitle_Rank";
                case StatType.Name:
                    return "StatsTitle_Name";
                case StatType.XP:
                    return "StatsTitle_XP";
                case StatType.DecimateTargets:
                    return "StatsTitle_DecimateTargets";
                case StatType.DamageType:
                    return "StatsTitle_DamageType";
                case StatType.Abilities:
                    return "StatsTitle_Abilities";
                case StatType.CommanderItems:
                    return "StatsTitle_CommanderItems";
                case StatType.StarLevel:
                    return "StatsTitle_StarLevel";
                case StatType.ClassType:
                    return "StatsTitle_ClassType";
                case StatType.LightningJumpChance:
                    return "StatsTitle_LightningJump";
                case StatType.LightningBonusMinMax:
                    return "StatsTitle_LightningMinMax";
            }
            DebugLog.Warning("StatTitle Loca. Unknown stat: {0}", stat);
            return string.Empty;
        }

        public static string StatDescription(AffectedStats stat)
        {
            DebugLog.Warning("Deprecation: StatDescription (AffectedStats)");
            // Logs a deprecation warning on every call; the key is "Stats_" + member name +
            // "_Desc".
            return "Stats_" + stat.ToString() + "_Desc";
        }

        public static string StatDescription(StatType stat)
        {
            // Reuses StatTitle's switch, so stats that share a title also share a description:
            // MinAttackPower and MaxAttackPower both give "Stats_Damage_Desc". An unknown stat
            // logs StatTitle's warning and returns just "_Desc".
            return StatTitle(stat) + "_Desc";
        }

        // Shop Items
        public static string ShopItemTitle( string itemID )
        {
            return itemID + "_title";
        }

        public static string ShopItemDescription( string itemID )
        {
            return itemID + "_description";
        }

        // Supplies
        public static string SupplyTitle( string supplyType )
        {
            return "Resource_" + supplyType;
        }

        public static string ResourceRewardTooltipDescription(string resourceType)
        {
            // The resource type is inserted as given, so "gold" gives
            // "Rewards_Tooltip_Resource_gold".
            return string.Format("Rewards_Tooltip_Resource_{0}", resourceType);
        }
        
        public static string ResourceRewardPreviewTooltipDescription(string resourceType)
        {
            // Same pattern with "_Amount_Preview" appended, so the preview tooltip needs its own
            // entry per resource type.
            return string.Format("Rewards_Tooltip_Resource_{0}_Amount_Preview", resourceType);
        }

        // Tutorial texts
        public static string TutorialText(string textId)
        {
            // Tutorial text ids are already keys and are returned unchanged.
            return textId;
        }

        // MP map: Terrain types names
        public static string TerrainTypeTitle(int terrainId)
        {
            // The numeric terrain id goes straight into the key, so 3 gives "Terrain3_title", and
            // the description uses "Terrain3_description".
            return string.Format("Terrain{0}_title", terrainId);  
        }

        public static string TerrainTypeDescription(int terrainId)
        {
            return string.Format("Terrain{0}_description", terrainId);
        }

        public static string EventLogBattle(string missionType)
        {
            return string.Format("EventLog_{0}", missionType);
        }

        public static string EventLogDate(int intervals)
        {
            // Only exactly 1 selects the singular key; 0, negative values and every count above 1
            // use the plural key.
            return intervals == 1 ? "EventLog_SingleDay" : "EventLog_MultipleDays";
        }
        public static string BattleEndXPDisplay()
        {
            return "BattleEnd_XPDisplay";
        }     
        public static string BattleEndLevelUpDisplay()
        {
            return "Battle_End_LevelUp";
        }
        
        public static string UnitAmountLabel()
        {
            return "Barracks_Unit_Amount";
        }

        public static string PopupSellItemTitle()
        {
            return "Popup_SellItem_Title";
        }

        public static string PopupSellItemDescription()
        {
            return "Popup_SellItem_Description";
        }        
        
        public static string PopupSellUpgradeTitle()
        {
            return "Popup_SellUpgrade_Title";
        }

        public static string PopupSellUpgradeDescription()
        {
            return "Popup_SellUpgrade_Description";
        }

        public static string PopupSellPrepositionFor()
        {
            return "Popup_Sell_Preposition_For";
        }

        public static string SpeciesTitle(SpecieTypes species)
        {
            // Both overloads key on the enum's numeric value rather than its name, so a member
            // with value 2 gives "Species_2_title". Renumbering either enum changes its keys, and
            // SpecieTypes and UnitSpecies members with equal values share a key.
            return string.Format("Species_{0}_title", (int)species);
        }

        public static string SpeciesTitle(UnitSpecies species)
        {
            return string.Format("Species_{0}_title", (int)species);
        }

        public static string ShireTitle(string shireId)
        {
            return shireId + "_title";
        }

        public static string UpgradeSetName(string upgradeSetId)
        {
            return upgradeSetId + "_title";
        }

        public static string NotificationFutureEventTitle(string eventType, string battleType)
        {
            // Both arguments are inserted in order, so event "A" and battle "B" give
            // "Notification_FutureEvent_A_B_Title".
            return string.Format("Notification_FutureEvent_{0}_{1}_Title", eventType, battleType);
        }

        public static string NotificationFutureEventDescription(string eventType, string battleType)
        {
            return string.Format("Notification_FutureEvent_{0}_{1}_Description", eventType, battleType);
        }

        public static string BrigandIslandMedalName(string medal)
        {
            return string.Format("BrigandIsland_{0}_Medal", medal);
        }

        public static string BrigandIslandTimerName(PVSEAccessState accessState)
        {
            // Uses the access state's member name, so each PVSEAccessState value needs its own
            // timer key.
            return string.Format("BrigandIsland_{0}_TimeRemaining", accessState.ToString());
        }

        public static string Season(string seasonId)
        {
            // Takes the four characters starting at index 4, so "abcd1234xy" gives "Season_1234".
            // The id must be at least 8 characters long, or Substring throws
            // ArgumentOutOfRangeException; a null id throws NullReferenceException.
            return "Season_" + seasonId.Substring(4, 4);
        }

        public static string SeasonDescription(string seasonId)
        {
            // Cuts the same four characters as Season, with the same length requirement.
            return "Season_Desc_" + seasonId.Substring(4, 4);
        }

        public static string Bracket(int bracket)
        {
            // Bracket 2 gives "Division_2".
            return "Division_" + bracket;
        }

        public static string Tier(int bracket, int tier)
        {
            // The bracket comes before the tier, so Tier(2, 1) gives "Tier_2_1".
            return string.Format("Tier_{0}_{1}", bracket, tier);
        }

        public static string ConsumableName(string id)
        {
            return id + "_title";
        }

        public static string ConsumableDescription(string id)
        {
            return id + "_description";
        }

        public static string ExpeditionButtonName(string id)
        {
            return "Expedition_Button_" + id;
        }

        public static string GatchaTitle(string category)
        {
            return category + "_title";
        }

        public static string GatchaDescription(string category)
        {
            return category + "_description";
        }

        public static string GatchaBuyButton(string id)
        {
            // The buy-button keys append their suffix to a shop or item id, while the gatcha title
            // and description above use the category instead.
            return id + "_BuyButton";
        }

        public static string GatchaBuyMoreButton(string shopId)
        {
            return shopId + "_BuyMoreButton";
        }

        public static string PointOfInterestTitle(string poiId)
        {
            return string.Format("POI_{0}_title", poiId);
        }

        public static string LanguageName(string languageCode)
        {
			// The language code is appended unchanged, so each supported code needs its own entry
			// for the name and for each of the three confirm-popup texts below.
			return "Settings_Language_" + languageCode;
        }

        public static string ConfirmChangeLanguagePopupDescription(string languageCode)
        {
			return "Settings_Confirm_Change_Language_Popup_Description_" + languageCode;
        }

        public static string ConfirmChangeLanguagePopupCancelButton(string languageCode)
        {
			return "Settings_Confirm_Change_Language_Popup_CancelButton_" + languageCode;
        }

        public static string ConfirmChangeLanguagePopupConfirmButton(string languageCode)
        {
			return "Settings_Confirm_Change_Language_Popup_ConfirmButton_" + languageCode;
        }
    }
}
