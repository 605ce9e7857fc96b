/*
 * Models the parsed game configuration as one object that groups sub-configs for localization,
 * battles, items, camera shake, notifications, upgrades, loading screens, maps, video ads and
 * achievements. It also carries scalar settings whose field initializers give defaults: player
 * names 6 to 25 characters, a 60 leaderboard refresh cooldown and "hardCurrency" as the hard
 * currency resource. The nested types below are plain data holders with no logic. GlobalUnlockType
 * provides one string constant beside globalUnlocks.
 */
using System;
using System.Collections.Generic;

namespace Parsed
{
    public class ParsedGameConfig
    {
        public ParsedInternatiolizationConfig i18n;
        public Parsed.GameConfig.ParsedBattleConfig battleConfig;
        public Parsed.GameConfig.ParsedItemConfig itemConfig;
        public Parsed.GameConfig.ParsedCameraShakeConfig cameraShakeConfig;
        public ParsedNotificationsConfig notifications;
        public ParsedRegimentUpgradeConfig regimentUpgrades;
        public Dictionary<String, string[]> loadingScreens;
        /// <summary>
        /// Three levels of string keys that end in arrays of loading screen ids.
        /// </summary>
        public Dictionary<String, Dictionary<String, Dictionary<String, string[]>>> newLoadingScreens;
        public ParsedMapConfig mapConfig;
        public ParsedVideoAdConfig videoAd;
        public ParsedAchievementConfig[] achievements;

        /// <summary>
        /// Both array fields start empty rather than null, so they can be iterated without a null
        /// check unless they are reassigned.
        /// </summary>
        public double[] challengeDifficultyLimits = new double[0];
        public Int32 minimumPlayerNameLength = 6;
        public Int32 maximumPlayerNameLength = 25;
        public Int32 leaderboardRefreshCooldown = 60;
        public string hardCurrencyResource = "hardCurrency";

        public String[] globalUnlocks = new String[0];
    }

    public class ParsedInternatiolizationConfig
    {
        /// <summary>
        /// Maps a locale string to its pinned translation hash string.
        /// </summary>
        public Dictionary<string, string> locale2pinnedTranslationHash;
    }

    public class ParsedMapConfig
    {
        public string provinceUnlockInstantFinishCostCurveId;
        public string initialShireId;
        public ParsedWorldMapMaterialConfig worldMapMaterials;
    }

    public class ParsedWorldMapMaterialConfig
    {
        public string materialBasePath;
        /// <summary>
        /// Two levels of string keys under each continent, ending in a set of five material names.
        /// </summary>
        public Dictionary<String, Dictionary<String, WorldMapMaterialConfig>> continents;
    }

    public class WorldMapMaterialConfig
    {
        public string reachableMissionMaterial;
        public string unreachableNoMissionMaterial;
        public string reachableNoMissionMaterial;
        public string unreachableMissionMaterial;
        public string bossMissionMaterial;
    }

    /// <summary>
    /// Holds a single static string constant and no instance data.
    /// </summary>
    public sealed class GlobalUnlockType
    {
        public GlobalUnlockType() { }

        public readonly static String UseStateDiffProtocol = "UseStateDiffProtocol";
    }

    public class ParsedVideoAdConfig
    {
        public int timeframe;
        public int maxOccurences;
    }

    public class ParsedAchievementConfig
    {
        /// <summary>
        /// Per-platform string maps for iOS and Android; counter and threshold follow as plain
        /// values.
        /// </summary>
        public Dictionary<string, string> iOS;
        public Dictionary<string, string> Android;

        public string counter;

        public int threshold;
    }
}
