using System.Collections.Generic;
using HeroUI;

/// <summary>
/// Utility class to represent a shire. Contains all information about appearance, strategy
/// mission, army, etc.
/// </summary>
public class Shire 
{		
    private string _id;
    private string _armyId;
    private string _mapId;
    private string _spawnPointSetId;
    private string _itemDataId;
    private string _type;
    /// <summary>
    /// Restored to this same value by Clear.
    /// </summary>
    private string _strategy = "default";
    private bool _reachable;
    private int _createdAt;
    private string _missionId;
    private int _turns;
    private int _lossLimit;
    private string _provinceId;
    private bool _isBoss;
    private string _artId;
    private string[] _environmentItems;
    private CampaignRegiment[] _army;
    private double _armyScore;
    private bool _unlocked;
    private string _continentId;
    /// <summary>
    /// The property below returns this same instance. Clear empties it in place, so any reference
    /// held elsewhere sees it empty too.
    /// </summary>
    public Dictionary<string, ParsedPerformanceDescription> _additionalPerformanceIndicators = new Dictionary<string, ParsedPerformanceDescription>();

    public Shire(string id)
    {
        _id = id;
    }

    /// <summary>
    /// Set only in the constructor and kept by Clear.
    /// </summary>
    public string _Id { get { return _id; } }

    /// <summary>
    /// Gets or sets the ID of the army which should be used for the battle shire.
    /// </summary>
    public string _ArmyId
    {
        get { return _armyId; }
        set { _armyId = value; }
    }

    /// <summary>
    /// Gets or sets the map ID for the battlereports.
    /// </summary>
    public string _MapId
    {
        get { return _mapId; }
        set { _mapId = value; }
    }

    /// <summary>
    /// Gets or sets the spawn point set id for the battlereports.
    /// </summary>
    public string _SpawnPointSetId
    {
        get { return _spawnPointSetId; }
        set { _spawnPointSetId = value; }
    }

    /// <summary>
    /// Gets or sets the item data id of the shire.
    /// </summary>
    public string _ItemDataId
    {
        get { return _itemDataId; }
        set { _itemDataId = value; }
    }

    /// <summary>
    /// Gets or sets whether the shire holds a boss.
    /// </summary>
    public bool _IsBoss
    {
        get { return _isBoss; }
        set { _isBoss = value; }
    }

    /// <summary>
    /// Gets or sets the MaterialSwap for battlereports.
    /// </summary>
    public string _MaterialSwapId
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the type of the shire.
    /// </summary>
    public string _Type
    {
        get { return _type; }
        set { _type = value; }
    }


    /// <summary>
    /// Gets or sets whether this shire is reachable (clickable on the world map).
    /// </summary>
    public bool _Reachable
    {
        get { return _reachable; }
        set { _reachable = value; }
    }

    /// <summary>
    /// Gets or sets the date this shire was created in UTC.
    /// </summary>
    public int _CreatedAt
    {
        get { return _createdAt; }
        set { _createdAt = value; }
    }

    /// <summary>
    /// Gets or sets the number of turns until the crushing victory.
    /// </summary>
    public int _Turns
    {
        get { return _turns; }
        set { _turns = value; }
    }

    /// <summary>
    /// Gets or sets the number of losses until the crushing victory.
    /// </summary>
    public int _LossLimit
    {
        get { return _lossLimit; }
        set { _lossLimit = value; }
    }

    /// <summary>
    /// Gets or sets the mission id for this shire.
    /// </summary>
    public string _MissionId
    {
        get { return _missionId; }
        set { _missionId = value; }
    }

    /// <summary>
    /// Gets or sets the strategy id for this shire.
    /// </summary>
    public string _Strategy
    {
        get { return _strategy; }
        set { _strategy = value; }
    }

    /// <summary>
    /// Gets or sets the province id for this shire.
    /// </summary>
    public string _ProvinceId
    {
        get { return _provinceId; }
        set { _provinceId = value; }
    }

    /// <summary>
    /// Gets or sets the art id for this shire.
    /// </summary>
    public string _ArtId
    {
        get { return _artId; }
        set { _artId = value; }
    }

    /// <summary>
    /// Gets or sets the environment items for this shire.
    /// </summary>
    public string[] _EnvironmentItems
    {
        get { return _environmentItems; }
        set { _environmentItems = value; }
    }

    /// <summary>
    /// Gets or sets the army of this shire.
    /// </summary>
    public CampaignRegiment[] _Army
    {
        get { return _army; }
        set { _army = value; }
    }

    /// <summary>
    /// Gets or sets the army score of this shire.
    /// </summary>
    public double _ArmyScore
    {
        get { return _armyScore; }
        set { _armyScore = value; }
    }

    /// <summary>
    /// Gets or sets whether the shire was already unlocked (has been reachable before or not).
    /// </summary>
    public bool _Unlocked
    {
        get { return _unlocked; }
        set { _unlocked = value; }
    }

    public string _ContinentId
    {
        get { return _continentId; }
        set { _continentId = value; }
    }

    /// <summary>
    /// Gets or sets the rewards for this shire.
    /// </summary>
    public Reward[] _Rewards
    {
        // Null after Clear until set again.
        get;
        set;
    }

    public int _RespawnableAt
    {
        get;
        set;
    }

    public bool _IsReplaceable
    {
        get;
        set;
    }

    public ParsedRewardPreviewConfig[] _RewardPreviews
    {
        get;
        set;
    }

    public Dictionary<string, ParsedPerformanceDescription> AdditionalPerformanceIndicators
    {
        get { return _additionalPerformanceIndicators; }
        // Callers can change the contents but cannot swap the instance, which Clear relies on.
        private set { _additionalPerformanceIndicators = value; }
    }

    /// <summary>
    /// Null after Clear until set again.
    /// </summary>
    public Dictionary<LoadingScreenType, List<string>> _LoadingScreens
    {
        get;
        set;
    }

    public int _CurrentProgress
    {
        get;
        set;
    }

    public int _TotalMissionAmount
    {
        get;
        set;
    }

    /// <summary>
    /// Clears this instance. Everything will be deleted after this method
    /// is called.
    /// </summary>
    public void Clear()
    {
        _armyId = null;
        _strategy = "default";
        _mapId = null;
        _spawnPointSetId = null;
        _itemDataId = null;
        _reachable = false;
        _createdAt = 0;
        _missionId = null;
        // Both limits become 0, not -1, so HasCrushingVictory returns true after Clear.
        _turns = 0;
        _lossLimit = 0;
        _army = null;
        _armyScore = 0;
        _unlocked = false;
        _Rewards = null;
        _RewardPreviews = null;
        _LoadingScreens = null;
        _CurrentProgress = 0;
        _TotalMissionAmount = 0;
        _additionalPerformanceIndicators.Clear();
    }

    /// <summary>
    /// Determines whether the corresponding mission has a crushing victory.
    /// </summary>
    /// <returns><c>true</c> if a crushing victory exists <c>false</c> otherwise</returns>
    public bool HasCrushingVictory()
    {
        // -1 means "no limit", and any value of 0 or more on either field counts. For example,
        // turns -1 with lossLimit 3 gives true, and both at -1 gives false.
        return _turns > -1 || _lossLimit > -1;
    }

    /// <summary>
    /// Loads the army from parsed model.
    /// </summary>
    /// <param name="parsedArmy">Parsed army.</param>
    public void LoadArmy(ParsedCampaignRegiment[] parsedArmy)
    {
        _army = new CampaignRegiment[parsedArmy.Length];
        for(int i = 0; i < parsedArmy.Length; i++)
        {
            var regiment = parsedArmy[i];
            _army[i] = new CampaignRegiment(regiment);
        }

        double armyScore = 0;
        foreach(var regiment in parsedArmy)
            armyScore += regiment.regimentScore;

        _armyScore = armyScore;
    }
}
