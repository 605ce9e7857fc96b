/*
 * Turns game data such as unit classes and species, items, stats, damage parts, abilities,
 * rarities and chest packages into the sprite names, asset keys and colours that the UI and
 * battlefield look up. Most methods join a fixed prefix to an input, and numeric ids pass through
 * AddLeadingZeroIfNecessary so they share one two-digit format. Enum-driven methods switch on the
 * value and fall back to an empty string, a default icon or white, several of them logging a
 * DebugLog warning first. Static dictionaries, built once when the Assets type is initialized, map
 * rarity names to packed RGBA integers, art packages to chest rigs, and ability runtime types to
 * icon numbers and display names. InvalidActions is a separate holder of fixed keys that describe
 * why an upgrade was refused.
 */
using HeroUI.Presenter.Objects;
using System;
using UnityEngine;

namespace NamingConventions
{
    using BattleExtension.Configuration;
    using BattleLogic.Abilities;
    using System.Collections.Generic;
    

    public static class Assets
    {
        #region COLORS

        /// <summary>
        /// Colour constants are six-digit hexadecimal RGB strings written without a leading '#'.
        /// </summary>
        public const string COLOR_GREEN = "00a014";
        public const string COLOR_RANKUP = "ffffff";
        public const string COLOR_RED = "FF3214";
        public const string COLOR_BLUE = "2675c9";
        public const string COLOR_BLACK = "3F3934";
        public const string COLOR_TEXT_BROWN = "403934";
        #endregion

        #region Regiment upgrades

        public const string REWARD_ICON_EXPERIENCE = "Generic_Icon_UnitLevel";
        public const string ABILITY_ICON_ATTACK = "AB_Attack";
        public const int DEFAULT_WEAPON_NUMBER = 1;
        public const int DEFAULT_ARMOR_NUMBER = 1;

        public static string ClassIcon(UnitType type)
        {
            return string.Format("ClassIcon_{0}", ClassName(type));
        }

        public static string ClassIcon(BattleExtension.Enumerations.UnitTypes type)
        {
            return string.Format("ClassIcon_{0}", ClassName(type));
        }

        public static string BossSpriteName(string name)
        {
            return name;
        }


        /// <summary>
        /// Returns the colour as a Vec3 of RGB factors: white (1,1,1) when affordable and pure red
        /// (1,0,0) when not.
        /// </summary>
        public static Vec3 EnoughResourcesForPurchaseColor(bool affordable)
        {
            return affordable ? Vec3.one : new Vec3(1, 0, 0);
        }

        /// <summary>
        /// Physical and any unlisted damage type share the physical icon, so a new DamageType value
        /// shows as physical until it gets its own case.
        /// </summary>
        public static string RegimentAttackIconByType(BattleLogic.DamageType type)
        {
            switch (type)
            {
                case BattleLogic.DamageType.Magical:
                    return "Generic_Icon_Magical";
                case BattleLogic.DamageType.Physical:
                default:
                    return "Generic_Icon_Physical";
            }
        }

        /// <summary>
        /// Routes through the string overload, so the names match the DamageType overload:
        /// MagicalAttack gives "Generic_Icon_Magical", and every other ability type gives
        /// "Generic_Icon_Physical".
        /// </summary>
        public static string RegimentAttackIconByType(BattleExtension.Enumerations.AbilityTypes type)
        {
            switch(type)
            {
                case BattleExtension.Enumerations.AbilityTypes.MagicalAttack:
                    return RegimentAttackIconByType("Magical");
                case BattleExtension.Enumerations.AbilityTypes.PhysicalAttack:
                    return RegimentAttackIconByType("Physical");
                default:
                    return RegimentAttackIconByType("Physical");
            }
        }

        public static string RegimentAttackIconByType(string attackType)
        {
            return "Generic_Icon_" + attackType;
        }

        /// <summary>
        /// Only Forging has a suffix; any other value leaves iconType empty and returns the bare
        /// prefix "Generic_Icon_".
        /// </summary>
        public static string ItemWaitingIcon(ItemWaitingType type)
        {
            string iconType = string.Empty;
            switch (type)
            {
                case ItemWaitingType.Forging:
                    iconType = "Upgrade";
                    break;
                default:
                    break;
            }
            return "Generic_Icon_" + iconType;
        }

        /// <summary>
        /// Forging is tinted red; any other value logs a warning and falls through to white.
        /// </summary>
        public static Vec3 ItemRecoveryColor(ItemWaitingType type)
        {
            switch (type)
            {
                case ItemWaitingType.Forging:
                    return new Vec3(1, 0, 0);
                default:
                    DebugLog.Warning("NamingConventions - requesting unknown ItemWaitingType color");
                    break;
            }
            return Vec3.one;
        }

        public static string RegimentIllustrationTexture(HeroUI.Presenter.Objects.IRegimentPresenter regiment)
        {
            return "Regiment_" + regiment.PortraitIcon;
        }

        public static string RegimentIcon(UnitSpecies species, UnitType unitType, int headID, bool isEnemy)
        {
            // Builds species, class and head ids in the same two-digit form SpeciesClassHashRaw
            // uses, e.g. species 12, class 3, head 5 gives "S12_C03_H05".
            return string.Format("{0}_{1}_{2}", SpeciesName(species), ClassName(unitType), HeadName(headID));
        }

        public static string RegimentPlaceholderIcon(UnitType unitType)
        {
            return ClassName(unitType);
        }        

        public static string RegimentUpgradeStackSizeIcon(UnitType unitType)
        {
            return "Regiment_Upgrade_StackSize_" + ClassName(unitType);
        }

        /// <summary>
        /// Name is art category, then a slot suffix, then the two-digit art package id. For
        /// example, category "Sword" with package 3 gives "Sword_03" for a weapon and "Sword_A03"
        /// for armor.
        /// </summary>
        public static string ItemIcon(Item item)
        {
            string iconName = item._ArtCategoryID;
            switch (item._Slot)
            {
                case ItemSlot.Armor:
                    iconName += "_A";
                    break;
                case ItemSlot.Weapon:
                    iconName += "_";
                    break;
                case ItemSlot.Banner:
                    iconName += "_B";
                    break;
                case ItemSlot.Relic:
                    iconName += "_R";
                    break;
                // An unknown slot adds no suffix, so the name becomes the category directly
                // followed by the package digits, such as "Sword03".
                default:
                    DebugLog.Warning("Naming Convention - ItemIcon: Unknown item slot. Item: {0}, slot: {1}", item._Id, item._Slot);
                    break;
            }
            iconName += AddLeadingZeroIfNecessary(item._ArtPackageID);
            return iconName;
        }

        public static string EmptyItemSlotIcon(string itemSlot)
        {
            return string.Format("Empty_{0}_Icon", itemSlot);
        }

        /// <summary>
        /// The upgrade name must be an integer string; "7" gives "Regiment_Promotion_07".
        /// </summary>
        public static string RegimentUpgradePromotionIcon(RegimentUpgradeStats upgrade)
        {
            int promotionIdNumber;
            if (!int.TryParse(upgrade._Name, out promotionIdNumber))
            {
                // A name that does not parse is logged as an error and treated as 0, giving
                // "Regiment_Promotion_00" rather than failing.
                DebugLog.Error("NamingConventions - invalid promotion id: {0}", upgrade._Name);
                promotionIdNumber = 0;
            }

            var promotionId = AddLeadingZeroIfNecessary(promotionIdNumber);
            return "Regiment_Promotion_" + promotionId;
        }

        public static string RegimentUpgradeStatsIncrease(RegimentUpgradeStats upgrade)
        {
            return upgrade._ArtId;
        }

        public static string RegimentUpgradeBackgroundIcon(RegimentUpgradeStats upgrade)
        {
            return "Generic_Frame_BorderBrown";
        }

        public static string AbilityBackground()
        {
            return "Generic_MenuButton";
        }

        /// <summary>
        /// Ability number 0 is the basic attack and uses its own icon name; any other number
        /// becomes "AB" plus two digits, e.g. 9 gives "AB09". AbilityNumber returns 0 for attack
        /// types and for unmapped types, so both land on the attack icon.
        /// </summary>
        public static string AbilityIcon(int abilityNumber)
        {
            if (abilityNumber == 0)
            {
                return ABILITY_ICON_ATTACK;
            }

            return AbilityName(abilityNumber);
        }

        public static string ItemRarityIcon(string rarity)
        {
            return "ItemFrame_" + rarity;
        }

        /// <summary>
        /// Several stats share one icon: the three attack power stats all map to "Damage". Unlisted
        /// stats log a warning and return an empty string, not null.
        /// </summary>
        public static string StatsIcon(StatType stat)
        {
            switch (stat)
            {
                case StatType.Armor:
                    return StatsIcon("Defense");
                case StatType.AttackRange:
                    return StatsIcon("Range");
                case StatType.MinAttackPower:
                case StatType.MaxAttackPower:
                case StatType.AverageAttackPower:
                    return StatsIcon("Damage");
                case StatType.CriticalMultiplier:
                    return StatsIcon("CriticalMultiplier");
                case StatType.CriticalBonus:
                    return StatsIcon("CriticalBonus");
                case StatType.CriticalChance:
                    return StatsIcon("CriticalChance");
                case StatType.MovementRange:
                    return StatsIcon("Move");
                case StatType.Hitpoints:
                    return StatsIcon("Hitpoints");
                case StatType.Resistance:
                    return StatsIcon("Resistance");
                case StatType.AttackRating:
                    return StatsIcon("Attack");
                case StatType.Decimate:
                    return StatsIcon("DecimateBonus");
                case StatType.Stacksize:
                    return StatsIcon("Units");
                case StatType.Rank:
                    return StatsIcon("Rank");
                case StatType.Name:
                    return StatsIcon("RegimentName");
                case StatType.XP:
                    return StatsIcon("XP");
                case StatType.DecimateTargets:
                    return StatsIcon("DecimateTargets");
                case StatType.DamageType:
                    return StatsIcon("DamageType");
                case StatType.Abilities:
                    return StatsIcon("Abilities");
                case StatType.CommanderItems:
                    return StatsIcon("CommanderItems");
                case StatType.StarLevel:
                    return StatsIcon("StarLevel");
                case StatType.ClassType:
                    return StatsIcon("ClassType");
                case StatType.LightningJumpChance:
                    return StatsIcon("LightningJump");
                case StatType.LightningBonusMinMax:
                    return StatsIcon("LightningMinMax");
                default:
                    DebugLog.Warning("2D Assets.StatsIcon: No icon for stat {0}", stat);
                    return string.Empty;
            }
        }

        /// <summary>
        /// A smaller mapping than StatsIcon, and CriticalChance maps to "Critical" rather than
        /// "CriticalChance"; the critical multiplier and bonus, rank, name and the other
        /// display-only stats fall into the warning branch and yield an empty string.
        /// </summary>
        public static string BITStatsIcon(StatType stat)
        {
            switch (stat)
            {
                case StatType.Armor:
                    return BITStatsIcon("Defense");
                case StatType.AttackRange:
                    return BITStatsIcon("Range");
                case StatType.MinAttackPower:
                case StatType.MaxAttackPower:
                case StatType.AverageAttackPower:
                    return BITStatsIcon("Damage");
                case StatType.CriticalChance:
                    return BITStatsIcon("Critical");
                case StatType.MovementRange:
                    return BITStatsIcon("Move");
                case StatType.Hitpoints:
                    return BITStatsIcon("Hitpoints");
                case StatType.Resistance:
                    return BITStatsIcon("Resistance");
                case StatType.AttackRating:
                    return BITStatsIcon("Attack");
                case StatType.Decimate:
                    return BITStatsIcon("DecimateBonus");
                case StatType.Stacksize:
                    return BITStatsIcon("Units");
                case StatType.XP:
                    return BITStatsIcon("XP");
                case StatType.DecimateTargets:
                    return BITStatsIcon("DecimateTargets");
                case StatType.DamageType:
                    return BITStatsIcon("DamageType");
                default:
                    DebugLog.Warning("2D Assets.StatsIcon: No icon for stat {0}", stat);
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same icon names as the StatType overload, keyed by the stat an effect changes; Damage,
        /// DamageMin and DamageMax all share "Damage".
        /// </summary>
        public static string StatsIcon(AffectedStats stat)
        {
            switch (stat)
            {
                case AffectedStats.Armor:
                    return StatsIcon("Defense");
                case AffectedStats.Range:
                    return StatsIcon("Range");
                case AffectedStats.Damage:
                case AffectedStats.DamageMin:
                case AffectedStats.DamageMax:
                    return StatsIcon("Damage");
                case AffectedStats.CriticalMultiplier:
                    return StatsIcon("CriticalMultiplier");
                case AffectedStats.MovementPoints:
                    return StatsIcon("Move");
                case AffectedStats.HP:
                    return StatsIcon("Hitpoints");
                case AffectedStats.Resistance:
                    return StatsIcon("Resistance");
                case AffectedStats.AttackRating:
                    return StatsIcon("Attack");
                default:
                    DebugLog.Warning("2D Assets.StatsIcon: No icon for stat {0}", stat);
                    return string.Empty;
            }
        }

        /// <summary>
        /// Some damage parts use a terrain picture, such as Absorbed showing the forest icon and
        /// Height the downhill icon. Unlisted parts return the empty-bonus icon without a warning.
        /// </summary>
        public static string DamageBonusIcon(BattleLogic.DamagePartType bonustype)
        {
            BattleLogic.DamagePartType btype = bonustype;
            switch (btype)
            {
                case BattleLogic.DamagePartType.Absorbed:
                    return "Generic_Icon_Forest";                    
                case BattleLogic.DamagePartType.Critical:
                    return "Generic_Icon_Critical";
                case BattleLogic.DamagePartType.Decimate:
                    return "Generic_Icon_Decimate";
                case BattleLogic.DamagePartType.Height:
                    return "Generic_Icon_Downhill";
                case BattleLogic.DamagePartType.SwampDamage:
                    return "Generic_Icon_Swamp";
                case BattleLogic.DamagePartType.Other:
                    return "Generic_Icon_Other";
                case BattleLogic.DamagePartType.Evasion:
                    return "Generic_Icon_Evasion";
                case BattleLogic.DamagePartType.ProtectedFlanks:
                    return "Generic_Icon_ProtectedFlanks";
                case BattleLogic.DamagePartType.Rush:
                    return "Generic_Icon_Rush";
                case BattleLogic.DamagePartType.MasterOfPlains:
                    return "Generic_Icon_MasterOfPlains";
                case BattleLogic.DamagePartType.Lock:
                    return "Generic_Icon_Lock";
                case BattleLogic.DamagePartType.Weakness:
                    return "Generic_Icon_Weakness";
                case BattleLogic.DamagePartType.ThickSkin:
                    return "Generic_Icon_ThickSkin";
                case BattleLogic.DamagePartType.MagicalAura:
                    return "Generic_Icon_MagicalAura";
                case BattleLogic.DamagePartType.DeviousStep:
                    return "Generic_Icon_DeviousStep";
                case BattleLogic.DamagePartType.BloodFrenzy:
                    return "Generic_Icon_BloodFrenzy";
                default:
                    return "Generic_Icon_EmptyBonus";
            }
        }

        public static string TerrainEffectIcon(string effectType)
        {
            return string.Format("Generic_Icon_TerrainEffect_{0}", effectType);
        }

        /// <summary>
        /// StatsIcon and BITStatsIcon string overloads build the same "Generic_Icon_" name; the
        /// enum overloads differ only in which words they pass in.
        /// </summary>
        public static string StatsIcon(string stats)
        {
            return "Generic_Icon_" + stats;
        }

        public static string BITStatsIcon(string stats)
        {
            return "Generic_Icon_" + stats;
        }
        #endregion

        #region Item Rarities

        /// <summary>
        /// Keys use the default case-sensitive string comparer, so "rare" misses "Rare" and falls
        /// back to the default colour. Values come from RGBAtoInt with full alpha.
        /// </summary>
        private static Dictionary<string, int> colorCodes = new Dictionary<string, int>() {
            {"Base", RGBAtoInt(128,128,128)},
            {"Common", RGBAtoInt(255,255,255)},
            {"Uncommon", RGBAtoInt(0,255,000)},
            {"Rare", RGBAtoInt(0,128,255)},
            {"Epic", RGBAtoInt(200,000,255)},
            {"Legendary", RGBAtoInt(255,128,000)},
            {"Mythical", RGBAtoInt(255,225,000)}
        };
        /// <summary>
        /// Initialised after colorCodes in textual order; RGBAtoInt is a static method, so it needs
        /// no field to be set first.
        /// </summary>
        private static int defaultColorCode = RGBAtoInt(255,255,255);

        public static int DefaultColorCode()
        {
            return defaultColorCode;
        }

        /// <summary>
        /// Unknown rarities return the default white code and log a warning, so a lookup never
        /// throws for a missing key; a null rarity would throw from TryGetValue.
        /// </summary>
        public static int RarityColorCode(string rarity)
        {
            int result;
            if (!colorCodes.TryGetValue(rarity, out result))
            {
                result = defaultColorCode;
                DebugLog.Warning("Unknown item rarity type '{0}'. Defaulting to white color.", rarity);
            }
            return result;
        }

        /// <summary>
        /// Packs the channels as 0xRRGGBBAA. Red occupies the sign bit, so any red value of 128 or
        /// more gives a negative int: white (255,255,255,255) is 0xFFFFFFFF, which reads as -1.
        /// Nothing is masked, so a channel above 255 spills into the byte above it.
        /// </summary>
        public static int RGBAtoInt(int r, int g, int b, int a = 255)
        {
            int val = 0;
            val |= r << 24;
            val |= g << 16;
            val |= b << 8;
            val |= a;
            return val;
        }
        #endregion Item Rarities

        #region Chests Rewards

        public static string RewardChestIcon(string rewardTokenQuality)
        {
            return "Generic_Icon_Chest_" + rewardTokenQuality;
        }

        public static string ShopItemIcon(string rewardTokenQuality)
        {
            return "illustration_shop_" + rewardTokenQuality;
        }

        public static string RewardChestSupplyIcon(string supplyType)
        {
            return "Reward_Icon_" + supplyType;
        }

        /// <summary>
        /// Example: regiment id "R1" gives "Reward_Icon_R1_token".
        /// </summary>
        public static string RegimentTokenResourceIcon(string regimentId)
        {
            return string.Format("Reward_Icon_{0}_token", regimentId);
        }
        #endregion

        public static string SupplyIcon(string supplyType)
        {
            return "Generic_Icon_" + supplyType;
        }

        public static string StackSizeIcon(bool enemy)
        {
            return string.Format("Generic_Icon_{0}StackSize", enemy ? "Enemy" : "Friendly");
        }

        /// <summary>
        /// Level 3 gives "Generic_Icon_UnitRank_03"; levels of 10 and above are used as written,
        /// e.g. "Generic_Icon_UnitRank_12".
        /// </summary>
        public static string RankIcon(int level)
        {
            return "Generic_Icon_UnitRank_" + AddLeadingZeroIfNecessary(level);
        }

        public static string EventHistoryBackground(string missionType)
        {
            return "Background_Enemy_Active";
        }

        /// <summary>
        /// Player index 0 is the friendly side; every other index, including negatives, selects the
        /// enemy sprite.
        /// </summary>
        public static string UnitPortraitInactiveBackgroundSpriteName(int playerIndex)
        {
            return playerIndex == 0 ? "Background_Friendly_Inactive" : "Background_Enemy_Inactive";
        }

        public static string UnitPortraitActiveBackgroundSpriteName(int playerIndex)
        {
            return playerIndex == 0 ? "Background_Friendly_Active" : "Background_Enemy_Active";
        }

        public static string SpeciesBattleIndicator(UnitSpecies species)
        {
            return "BattleIndicator_" + species.ToString();
        }

        /// <summary>
        /// Enum.GetName returns null for a value not defined in UpgradeSetState, and string
        /// concatenation treats null as empty, so such a state gives just "upgrade_".
        /// </summary>
        public static string UpgradeSetStateIconName(UpgradeSetState state)
        {
            return "upgrade_" + Enum.GetName(typeof(UpgradeSetState), state);
        }

        /// <summary>
        /// Uppercases only the first character, using the current culture, and keeps the rest:
        /// "gold" gives "Brigand_GoldMedal". An empty string throws at medal[0] and null throws
        /// before that.
        /// </summary>
        public static string BrigandIslandMedalSprite(string medal)
        {
            var name = medal[0].ToString().ToUpper() + medal.Substring(1, medal.Length - 1);
            return string.Format("Brigand_{0}Medal",name);
        }

        /// <summary>
        /// Brackets 1 to 5 run from bronze to diamond; any other number returns an empty string.
        /// </summary>
        public static string LeaderboardBracketSprite(int bracket)
        {
            switch (bracket)
            {
                case 1:
                    return "icon_leaderboard_bronze";
                case 2:
                    return "icon_leaderboard_silver";
                case 3:
                    return "icon_leaderboard_gold";
                case 4:
                    return "icon_leaderboard_platinum";
                case 5:
                    return "icon_leaderboard_diamond";
                default:
                    return string.Empty;
            }
        }

        #region Availaible Consumables

        public static string ConsumableSprite(string artId)
        {
            return artId;
        }

        #endregion
        #region Points Of Interest On World Map

        public static string PointOfInterestDecorationSpriteName(string poiId)
        {
            return "map_indicator_" + poiId;
        }

        /// <summary>
        /// Grey variant of the same indicator, e.g. "map_indicator_cave_grey" for id "cave".
        /// </summary>
        public static string PointOfInterestDecorationSpriteNameGrey(string poiId)
        {
            return string.Format("map_indicator_{0}_grey", poiId);
        }
        #endregion

        #region Blank Naming Convention Adapters
        /// <summary>
        /// Species and class ids are the enum's numeric value padded to two digits, so an enum
        /// value of 4 gives "S04" and "C04". Reordering either enum changes every asset name built
        /// from it.
        /// </summary>
        public static string SpeciesName(UnitSpecies species)
        {
            return "S" + AddLeadingZeroIfNecessary((int)species);
        }

        public static string SpeciesName(BattleExtension.Enumerations.SpecieTypes species)
        {
            return "S" + AddLeadingZeroIfNecessary((int)species);
        }

        public static string ClassName(UnitType unitType)
        {
            return "C" + AddLeadingZeroIfNecessary((int)unitType);
        }

        public static string ClassName(BattleExtension.Enumerations.UnitTypes unitType)
        {
            return "C" + AddLeadingZeroIfNecessary((int)unitType);
        }

        public static string HeadName(int headNumber)
        {
            return "H" + AddLeadingZeroIfNecessary(headNumber);
        }

        public static string ArmorName(int armorNumber)
        {
            return "A" + AddLeadingZeroIfNecessary(armorNumber);
        }

        public static string BannerName(int bannerNumber)
        {
            return "B" + AddLeadingZeroIfNecessary(bannerNumber);
        }

        static string RelicName(int relicNumber)
        {
            return "R" + AddLeadingZeroIfNecessary(relicNumber);
        }

        /// <summary>
        /// Uses the definition's weapon category and weapon id, giving for example "Bow_07" for
        /// category "Bow" and id 7.
        /// </summary>
        public static string WeaponName(IUnitViewDefinition def)
        {
            return WeaponName(def.WeaponCategoryId, AddLeadingZeroIfNecessary(def.WeaponId));
        }

        /// <summary>
        /// A regiment with nothing in its weapon slot yields an empty string rather than a name.
        /// </summary>
        public static string WeaponName(StatefulRegiment regiment)
        {
            var weaponItem = regiment.GetItemInSlot(ItemSlot.Weapon);
            if (weaponItem != null)
            {
                return WeaponName(weaponItem._BaseItem._ArtCategoryID, AddLeadingZeroIfNecessary(weaponItem._BaseItem._ArtPackageID));
            }
            else
            {
                return string.Empty;
            }
        }

        public static string WeaponName(string artCategoryId, string artPackageId)
        {
            return string.Format("{0}_{1}", artCategoryId, artPackageId);
        }

        /// <summary>
        /// Pads to at least two characters for values 0 to 9 ("5" becomes "05") and leaves larger
        /// values as written ("123" stays "123"). Negative values are also below 10 and get the "0"
        /// prefix, so -3 gives "0-3".
        /// </summary>
        static string AddLeadingZeroIfNecessary(int value)
        {
            return value < 10 ? "0" + value : value.ToString();
        }

        /// <summary>
        /// The parameter order is class then species, but the output puts species first: type 3
        /// with specie 12 gives "S12_C03", the same prefix RegimentIcon builds.
        /// </summary>
        public static string SpeciesClassHashRaw(int type, int specie)
        {
            return string.Format("S{0}_C{1}", AddLeadingZeroIfNecessary(specie), AddLeadingZeroIfNecessary(type));
        }

        public static string SpeciesClassHash(IUnitViewDefinition viewDef)
        {
            int type = (int)viewDef.Type;
            int specie = (int)viewDef.Specie;

            return SpeciesClassHashRaw(type, specie);
        }

        /// <summary>
        /// Returns RGB factors: cyan-blue for friends, dark red for enemies, yellow for area of
        /// effect, and magenta (1,0,1) with a warning for any other outline type.
        /// </summary>
        public static Vec3 BattlefieldOutlineColor(OutlineType outlineType)
        {
            switch (outlineType)
            {
                case OutlineType.Friend:
                    return new Vec3(0f, 0.9f, 1f);
                case OutlineType.Enemy:
                    return new Vec3(0.7f, 0f, 0f);
                case OutlineType.AreaOfEffect:
                    return new Vec3(1f, 1f, 0f);
                default:
                    DebugLog.Warning("Getting color for unknown outline type: {0}", outlineType);
                    return new Vec3(1f, 0f, 1f);
            }
        }

        public static string WorldMapBattleIndicatorPath(string indicatorId)
        {
            return string.Format("WorldMap/BattleIndicators/{0}", indicatorId);
        }

        public static string WorldMapParticlePath(string particleId)
        {
            return LoadingConstants.GetParticle(particleId);
        }

        public static string GatchaShipAnimatedIllustration(string category)
        {
            return string.Format("Ship_AnimatedIllustration_{0}", category);
        }

        /// <summary>
        /// Produces "AB" plus the two-digit number; AbilityIcon calls this for every number other
        /// than 0.
        /// </summary>
        public static string AbilityName(int abilityNumber)
        {
            return "AB" + Assets.AddLeadingZeroIfNecessary(abilityNumber);
        }

        /// <summary>
        /// Example: particle type "Hit" with variation 2 gives "Generic_Hit_02_Pt".
        /// </summary>
        public static string ParticleName(string particleType, int variationNumber)
        {
            string varNumberString = AddLeadingZeroIfNecessary(variationNumber);
            return string.Format("Generic_{0}_{1}_Pt", particleType, varNumberString);
        }
        #endregion

        public static string UnlockedRegimentCinematicId(string regimentId)
        {
            return regimentId + "_Unlock";
        }

        /// <summary>
        /// Keys are computed by Localization.Bracket when the Assets type initializes, so an
        /// exception there fails type initialization and makes every member of Assets throw. The
        /// collection initializer uses Add, which throws on a duplicate key, so the five bracket
        /// strings must differ from each other and from the "gatcha" keys.
        /// </summary>
        private static Dictionary<string, string> chestsMap = new Dictionary<string, string>(){
            {Localization.Bracket(1), LoadingConstants.CHEST_RIG_RANK_1},
            {Localization.Bracket(2), LoadingConstants.CHEST_RIG_RANK_2},
            {Localization.Bracket(3), LoadingConstants.CHEST_RIG_RANK_3},
            {Localization.Bracket(4), LoadingConstants.CHEST_RIG_RANK_4},
            {Localization.Bracket(5), LoadingConstants.CHEST_RIG_RANK_5},
            {"gatcha1", LoadingConstants.GOLD_CHEST_RIG},
            {"gatcha2", LoadingConstants.DIAMOND_CHEST_RIG},
            {"gatcha3", LoadingConstants.CHEST_RIG_RANK_5},
            
        };
        /// <summary>
        /// Art packages missing from chestsMap fall back to the diamond chest rig; "gatcha3" shares
        /// the rank-5 rig with bracket 5.
        /// </summary>
        public static string RewardChestAsset(string shopItemArtPackage)
        {
            string result;
            if (!chestsMap.TryGetValue(shopItemArtPackage, out result))
            {
                result = LoadingConstants.DIAMOND_CHEST_RIG;
            }
            return result;
        }

        /// <summary>
        /// The lookup matches the exact runtime type, not base types, so a subclass of a listed
        /// ability gets no entry. Both attack types map to 0, the number AbilityIcon turns into the
        /// basic attack icon.
        /// </summary>
        public static Dictionary<Type, int> abilityTypeNumberMapping = new Dictionary<Type, int>() 
        {
            {typeof(RainOfFire), 2},
            {typeof(PushBack), 4},
            {typeof(LanceDance), 6},
            {typeof(Nova), 5},
                        
            {typeof(MagicalAttackAbility), 0},
            {typeof(AttackAbility), 0},                
            {typeof(Retribution), 1},
            {typeof(BattleLogic.ZoneOfControl), 7},
            {typeof(DualShot), 8},
            {typeof(CripplingShotAbility), 9},
            {typeof(FuriousWhirlwindAbility), 10},
            {typeof(BattleLogic.RushAbility), 11},
            {typeof(BattleLogic.EvasionAbility), 12},
            {typeof(CounterShockAbility), 13},
            {typeof(BattleLogic.ProtectedFlanksAbility), 14},
            {typeof(MonsterSlayerAbility), 15},
            {typeof(LockAbility), 16},
            {typeof(BattleLogic.MasterOfPlains), 17},
            {typeof(BattleLogic.HealingPresence), 18},
            {typeof(TreeOfHealingAbility), 19},
            {typeof(DeviousStepAbility), 20},
            {typeof(DeviousStrikeAbility), 21},
            {typeof(ThickSkinAbility), 22},            
            {typeof(SlamAbility), 23},
            {typeof(DevourAbility), 24},
            {typeof(BloodFrenzyAbility), 25},
            {typeof(TreeOfCorruptionAbility), 26},
            {typeof(TaintingPresenceAbility), 27},
            {typeof(MagicalAuraAbility), 28},
            {typeof(WeaknessAbility), 29},
        };

        /// <summary>
        /// TryGetValue sets val to 0 when the type is missing, so unmapped abilities report 0 like
        /// a plain attack.
        /// </summary>
        public static int AbilityNumber(IAbility ability)
        {
            int val = 0;
            abilityTypeNumberMapping.TryGetValue(ability.GetType(), out val);
            // A lightning attack whose base damage is physical is numbered as a plain
            // AttackAbility. The check runs after the lookup and overrides its result, so whatever
            // number the lightning type has is ignored in that case.
            var lightningAbility = ability as LightningAttackAbility;
            if (lightningAbility != null && lightningAbility.BaseDamageType == BattleLogic.DamageType.Physical)
            {
                // Builds a throwaway AttackAbility only to read its mapping entry, which is 0 in
                // abilityTypeNumberMapping.
                return AbilityNumber(new AttackAbility(null));
            }
            
            return val;
        }

        /// <summary>
        /// Names mostly drop the "Ability" suffix, but the two attack types keep it, and
        /// ZoneOfControl is shown as "BattlefieldControl". It is keyed by exact runtime type, in
        /// the same way as abilityTypeNumberMapping.
        /// </summary>
        public static Dictionary<Type, string> abilityNameMapping = new Dictionary<Type, string>() 
        {
            {typeof(RainOfFire), "RainOfFire"},
            {typeof(PushBack), "PushBack"},
            {typeof(LanceDance), "LanceDance"},
            {typeof(Nova), "Nova"},
                        
            {typeof(MagicalAttackAbility), "MagicalAttackAbility"},
            {typeof(AttackAbility), "AttackAbility"},                     
            {typeof(Retribution), "Retribution"},
            {typeof(DualShot), "DualShot"},
            {typeof(CripplingShotAbility), "CripplingShot"},
            {typeof(FuriousWhirlwindAbility), "FuriousWhirlwind"},
            {typeof(BattleLogic.RushAbility), "Rush"},
            {typeof(BattleLogic.ZoneOfControl), "BattlefieldControl"},
            {typeof(BattleLogic.EvasionAbility), "Evasion"},
            {typeof(CounterShockAbility), "CounterShock"},
            {typeof(BattleLogic.ProtectedFlanksAbility), "ProtectedFlanks"},
            {typeof(MonsterSlayerAbility), "MonsterSlayer"},
            {typeof(LockAbility), "Lock"},
            {typeof(BattleLogic.MasterOfPlains), "MasterOfPlains"},
            {typeof(BattleLogic.HealingPresence), "HealingPresence"},
            {typeof(DevourAbility), "Devour"},            
            {typeof(SlamAbility), "Slam"},
            {typeof(DeviousStrikeAbility), "DeviousStrike"},
            {typeof(WeaknessAbility), "Weakness"},
            {typeof(TreeOfHealingAbility), "TreeOfHealing"},
            {typeof(TreeOfCorruptionAbility), "TreeOfCorruption"},
            {typeof(ThickSkinAbility), "ThickSkin"},
            {typeof(DeviousStepAbility), "DeviousStep"},
            {typeof(MagicalAuraAbility), "MagicalAura"},
            {typeof(BloodFrenzyAbility), "BloodFrenzy"},
            {typeof(TaintingPresenceAbility), "TaintingPresence"}
        };
        /// <summary>
        /// Types missing from the map get "GenericAbility". As in AbilityNumber, a physical
        /// lightning attack is renamed afterwards and reported as "AttackAbility".
        /// </summary>
        public static string BattleAbilityName(IAbility ability)
        {
            string val;
            if (!abilityNameMapping.TryGetValue(ability.GetType(), out val))
            {
                val = "GenericAbility";
            }
            var lightningAbility = ability as LightningAttackAbility;
            if (lightningAbility != null && lightningAbility.BaseDamageType == BattleLogic.DamageType.Physical)
            {
                return BattleAbilityName(new AttackAbility(null));
            }
            
            return val;
        }

        public static string GenericParticleCounter = "Counter";

        /// <summary>
        /// Appends "_Grey" to the given id, e.g. "icon" gives "icon_Grey"; this differs in case
        /// from the "_grey" suffix used for map indicators.
        /// </summary>
        public static string GetGrey(string id)
        {
            return id + "_Grey";
        }
    }

    /// <summary>
    /// Fixed keys returned when an upgrade cannot be applied, one per reason: wrong formation, too
    /// low a level, a unique upgrade already present, or the maximum size already reached.
    /// </summary>
    public static class InvalidActions
    {
        public static string InvalidFormationForUpgrade()
        {
            return "Invalid_Formation_For_Upgrade";
        }
        public static string InvalidLevelForUpgrade()
        {
            return "Invalid_Level_For_Upgrade";
        }

        public static string UniqueUpgradeAlreadyApplied()
        {
            return "Already_Have_Unique_Upgrade";
        }

        public static string MaxSizeTooLowForUpgrade()
        {
            return "Max_Size_Reached";
        }

    }
}
