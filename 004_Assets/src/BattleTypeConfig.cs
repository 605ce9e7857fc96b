using System;
using System.Collections.Generic;

// The configuration of one battle type (a shire's mission type), as the client uses it.
public class BattleTypeConfig
{
    public BattleTypeConfig(ParsedBattleTypeConfig config)
    {
        MissionLoadingType missionLoadingType;
        // Parsing ignores case. If armyLoading is null or names no member, TryParse fails quietly
        // and the enum's zero value is stored.
        Enum.TryParse(config.armyLoading, true, out missionLoadingType);
        _MissionLoadingType = missionLoadingType;
        _IndicatorId = config.indicatorId;
        _NewMissionParticle = config.newMissionParticle;
        _RegionConfig = config.regionConfig;
    }

    // Config when "armyLoading" names no other
    public MissionLoadingType _MissionLoadingType { get; private set; }

    public string _IndicatorId { get; private set; }

    public string _NewMissionParticle { get; private set; }

    // by continent id
    public Dictionary<string, RegionBattleConfig> _RegionConfig { get; private set; }
}
