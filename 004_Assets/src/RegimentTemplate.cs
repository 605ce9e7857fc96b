using System;

// A regiment template of the configuration file: the regiment's class and its levels (the xp each one takes,
// and the frame its portrait wears at it).
public class RegimentTemplate
{
    private ParsedRegimentTemplate _config;

    public RegimentTemplate(ParsedRegimentTemplate config)
    {
        _config = config;
        // The class name is matched case-insensitively. A name that is not a UnitType throws here.
        _BaseClass = (UnitType)Enum.Parse(typeof(UnitType), config.baseClass, true);
        _UnitRangeType = config.unitRangeType;
    }

    public UnitType _BaseClass { get; private set; }

    public string _UnitRangeType { get; private set; }

    public UnitStats GetInitialStats()
    {
        return new UnitStats(_config.initialStats);
    }

    // the configuration's levels carry no stats of their own: a level's stats are the ones given
    public UnitStats GetStatsForLevel(UnitStats stats, int level)
    {
        return new UnitStats(stats);
    }

    public bool HasLevel(int level)
    {
        return GetLevel(level) != null;
    }

    // 0 for a level beyond the configured ones (the result screen's next level at the highest)
    public int XpForLevel(int level)
    {
        var info = GetLevel(level);
        return info == null ? 0 : info.xp;
    }

    // the highest level that the xp reaches
    public int LevelForXp(int xp)
    {
        int result = 0;
        foreach (ParsedRegimentTemplate.LevelInfo info in _config.levels)
        {
            if (info.xp <= xp && info.level > result)
            {
                result = info.level;
            }
        }
        return result;
    }

    public string ArtFrameIdForLevel(int level)
    {
        var info = GetLevel(level);
        return info == null ? null : info.artFrameId;
    }

    public string ArtFrameRarityForLevel(int level)
    {
        var info = GetLevel(level);
        return info == null ? null : info.artFrameRarity;
    }

    /// <summary>
    /// Returns the first entry with that level number, or null when none has it.
    /// </summary>
    private ParsedRegimentTemplate.LevelInfo GetLevel(int level)
    {
        foreach (ParsedRegimentTemplate.LevelInfo info in _config.levels)
        {
            if (info.level == level)
            {
                return info;
            }
        }
        return null;
    }
}
