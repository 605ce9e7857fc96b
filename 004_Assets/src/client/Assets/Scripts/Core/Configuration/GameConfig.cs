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

    public void LoadFromConfig(ParsedGameConfig config)
    {
        mapConfig = config.mapConfig;
        ShakeConfig = config.cameraShakeConfig;
        _ItemConfig = new GameConfigItemConfig(config.itemConfig ?? new ParsedItemConfig());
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

    public double[] _ChallengeDifficultyLimits { get; private set; }

    public Dictionary<string, string[]> _LoadingScreens { get; private set; }

    public int _LeaderboardRefreshCooldown { get; private set; }

    public int _MinimumPlayerNameLength { get; private set; }

    public int _MaximumPlayerNameLength { get; private set; }

    public int _MaxUnitsToBringByPlayer { get; private set; }
}
