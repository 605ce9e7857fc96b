/*
 * LoadFromConfig copies the parsed game config into read-only properties and wraps the item and
 * battle parts in helper classes. LoadBattleConfig separately fills only the cap on the units a
 * player brings. The two loads touch different properties, so they can run in either order. Each
 * property keeps its default (null or zero) until its load has run.
 */
using System.Collections.Generic;
using Parsed;
using Parsed.GameConfig;

// The game's settings from the configuration file (its "gameconfig" and "battleconfig" parts), as the client uses them.
public class GameConfig
{
    public class GameConfigItemConfig
    {
        private ParsedItemConfig _config;

        public GameConfigItemConfig(ParsedItemConfig config)
        {
            _config = config;
        }

        // the place of a rarity among the configured ones, lowest first
        public int GetRarityLevel(string rarity)
        {
            // This is a linear, case-sensitive scan in config order. With rarities [common, rare,
            // epic], "rare" gives 1 and an unknown rarity gives -1.
            for (int i = 0; i < _config.rarities.Length; i++)
            {
                if (_config.rarities[i].rarity == rarity)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public class GameConfigBattleConfig
    {
        public class TypesConfig
        {
            public TypesConfig(Dictionary<string, ParsedBattleTypeConfig> typeConfigs)
            {
                _TypeConfigs = new Dictionary<string, BattleTypeConfig>();
                // A missing battle config or type map leaves an empty dictionary rather than null,
                // so a lookup fails on the key and not on null.
                if (typeConfigs != null)
                {
                    foreach (var typeConfig in typeConfigs)
                    {
                        _TypeConfigs.Add(typeConfig.Key, new BattleTypeConfig(typeConfig.Value));
                    }
                }
            }

            // by battle type
            public Dictionary<string, BattleTypeConfig> _TypeConfigs { get; private set; }
        }

        public GameConfigBattleConfig(ParsedBattleConfig config)
        {
            _TypesConfig = new TypesConfig(config != null ? config.typeConfig : null);
        }

        public TypesConfig _TypesConfig { get; private set; }
    }

    public void LoadFromConfig(ParsedGameConfig config)
    {
        mapConfig = config.mapConfig;
        ShakeConfig = config.cameraShakeConfig;
        // A missing item config is replaced by an empty one, so _ItemConfig is set on every load.
        _ItemConfig = new GameConfigItemConfig(config.itemConfig ?? new ParsedItemConfig());
        _BattleConfig = new GameConfigBattleConfig(config.battleConfig);
        _ChallengeDifficultyLimits = config.challengeDifficultyLimits;
        _LoadingScreens = config.loadingScreens;
        _LeaderboardRefreshCooldown = config.leaderboardRefreshCooldown;
        _MinimumPlayerNameLength = config.minimumPlayerNameLength;
        _MaximumPlayerNameLength = config.maximumPlayerNameLength;
    }

    public void LoadBattleConfig(BattleExtension.Configuration.ParsedBattleConfig battleConfig)
    {
        _MaxUnitsToBringByPlayer = battleConfig.maxUnitsToBringByPlayer;
    }

    public ParsedMapConfig mapConfig { get; private set; }

    public ParsedCameraShakeConfig ShakeConfig { get; private set; }

    public GameConfigItemConfig _ItemConfig { get; private set; }

    public GameConfigBattleConfig _BattleConfig { get; private set; }

    public BattleTypeConfig GetTypeConfig(string battleType)
    {
        // The dictionary is indexed directly, so a battle type absent from the config throws
        // KeyNotFoundException.
        return _BattleConfig._TypesConfig._TypeConfigs[battleType];
    }

    public double[] _ChallengeDifficultyLimits { get; private set; }

    public Dictionary<string, string[]> _LoadingScreens { get; private set; }

    public int _LeaderboardRefreshCooldown { get; private set; }

    public int _MinimumPlayerNameLength { get; private set; }

    public int _MaximumPlayerNameLength { get; private set; }

    public int _MaxUnitsToBringByPlayer { get; private set; }
}
