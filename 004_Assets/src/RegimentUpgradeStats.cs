// A regiment upgrade of the configuration, as its stats change a regiment.
public class RegimentUpgradeStats
{
    public class UpgradeDetails
    {
        public int _IncreaseStackSize;
    }

    public string _Name { get; private set; }

    public string _ArtId { get; private set; }

    public UpgradeDetails _Details { get; private set; }

    private ParsedRegimentTemplateStats _stats;

    /// <summary>
    /// config.details must be present. Its stats may be null, which makes Apply do nothing.
    /// </summary>
    public void LoadFromConfig(ParsedRegimentUpgrade config)
    {
        _Name = config.id;
        _ArtId = config.artId;
        _Details = new UpgradeDetails { _IncreaseStackSize = config.details.stackSizeIncrease };
        _stats = config.details.stats;
    }

    // adds the upgrade's stat changes to the stats
    public void Apply(UnitStats stats)
    {
        if (_stats != null)
        {
            stats.ApplyStatChange(_stats);
        }
    }
}
