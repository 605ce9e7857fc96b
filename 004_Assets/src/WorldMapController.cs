/*
 * Keeps the world map's data: shires grouped by province, points of interest keyed by shire id,
 * and a playable mission for each shire that has one. Init must run first; it builds the
 * MissionBuilder, fills shires and provinces from the game config, and adds the parsed POIs.
 * LoadFromUserState then resets every shire from a world state, fills its mission fields and
 * builds its playable mission in a new dictionary. The lookup-by-id getters return null for
 * unknown ids.
 */
using HeroUI.Presenter;
using HeroLinq;
using System.Collections.Generic;
using System;
using HeroUI;

/// <summary>
/// Manages all in-game controls for the world map.
/// It holds informations about all shires, provinces and missions.
/// Its responsibility is to manage the data.
/// </summary>
public class WorldMapController
{
    /// <summary>
    /// Key in a mission's performanceIndicator map whose limits go to the shire's _Turns and
    /// _LossLimit instead of to its additional indicators.
    /// </summary>
    private const string CRUSHING_ID = "crushing";

    private Dictionary<string, Shire> _shires;
    /// <summary>
    /// Maps a province id to its shires in config order; these are the same Shire objects held in
    /// _shires.
    /// </summary>
    private Dictionary<string, List<Shire>> _provinces;
    private List<string> _currentProvinces;
    private List<string> _nextProvinces;
    private MissionBuilder _missionBuilder;
    private string _lastWonShire;

    private Dictionary<string, APlayableMission> _playableMissions;
    private Dictionary<string, PointOfInterest> _pointOfInterests;
    /// <summary>
    /// Set by LoadFromUserState and used there to flag a shire as a boss when any entry's shireId
    /// matches it.
    /// </summary>
    private Dictionary<string, BossMetaData> _bossMetadata;

    public WorldMapController()
    {

    }

    public Dictionary<string, APlayableMission> _PlayableMissions
    {
        get { return _playableMissions; }
    }

    public Dictionary<string, PointOfInterest> _PointOfInterests
    {
        get { return _pointOfInterests; }
    }

    public string _LastWonShire 
    {
        get{return _lastWonShire;}
    }

    /// <summary>
    /// Loads the map.
    /// </summary>
    public void Init(GameConfig.GameConfigBattleConfig.TypesConfig battleTypesConfig, RegimentsController regimentsController, ItemsController itemsController, InvasionsController invasionsController, ParsedShireConfig[] parsedShireConfigs, ParsedPointOfInterestConfig[] parsedPOIConfigs)
    {
        _missionBuilder = new MissionBuilder(battleTypesConfig, regimentsController, itemsController, invasionsController);
        _shires = new Dictionary<string, Shire>();
        _provinces = new Dictionary<string, List<Shire>>();
        _pointOfInterests = new Dictionary<string, PointOfInterest>();

        // InitShires needs the dictionaries above to exist, since it starts by clearing them.
        InitShires();

        foreach (var configEntry in parsedPOIConfigs)
        {
            var poiEntry = new PointOfInterest();
            poiEntry.LoadFromConfig(configEntry);

            // One POI per shire: when two configs share a shire id, the first is kept and later
            // ones are dropped.
            if (!_pointOfInterests.ContainsKey(poiEntry.ShireId))
            {
                _pointOfInterests.Add(poiEntry.ShireId, poiEntry);
            }
        }
    }

    /// <summary>
    /// Initializes all shires.
    /// </summary>
    private void InitShires()
    {
        //Clear data
        _provinces.Clear();
        _shires.Clear();

        foreach (var shireEntry in GameFlowManager._Instance.GameModel.Config.ConfigFile.shires)
        {
            // A duplicate shire id is skipped, so the first config entry wins.
            if (!_shires.ContainsKey(shireEntry.id))
            {
                var shire = new Shire(shireEntry.id);
                shire._ArtId = shireEntry.artId;
                shire._ProvinceId = shireEntry.provinceId;
                shire._ContinentId = shireEntry.continentId;
                shire._Type = shireEntry.shireType;

                _shires.Add(shire._Id, shire);

                // A province list is created for the first shire seen with that province id.
                // provinceId must be non-null, since a Dictionary key cannot be null.
                if (!_provinces.ContainsKey(shire._ProvinceId))
                {
                    _provinces.Add(shire._ProvinceId, new List<Shire>());
                }

                _provinces[shire._ProvinceId].Add(shire);
            }
        }
    }

    public void LoadFromUserState(ParsedWorldConfig worldConfig, Dictionary<string, BossMetaData> bossMetadata)
    {
        _bossMetadata = bossMetadata;

        DebugLog.Warning("RealoadingWorldMap From UserState");

        // The old dictionary is emptied before it is replaced, so a caller still holding it from
        // _PlayableMissions sees it empty.
        if (_playableMissions != null)
        {
            _playableMissions.Clear();
            _playableMissions = null;
        }

        _lastWonShire = worldConfig.lastWonShire;

        // Initialize
        _playableMissions = new Dictionary<string, APlayableMission>();
        var rewardActionPresenter = new RewardActionExecutor();

        // Every known shire is reset with Clear, even when the world state has no entry for it.
        foreach (var shire in _shires.Values)
        {
            var shireConfig = worldConfig.GetShire(shire._Id);

            // Clear old data
            shire.Clear();

            //skip if no shire was returned
            if (shireConfig == null)
            {
                // A shire missing from the state keeps its cleared values and gets no playable
                // mission.
                continue;
            }

            shire._Reachable = shireConfig.reachable;
            shire._Unlocked = true;

            // Set the poi to mission defeated
            if (_pointOfInterests.ContainsKey(shire._Id))
            {
                var poi = _pointOfInterests[shire._Id];

                // A reachable shire with no mission counts as beaten, so its POI is marked
                // defeated. Nothing here sets the flag back to false, so a flag from an earlier
                // load stays.
                if (shire._Reachable && shireConfig.mission == null)
                {
                    poi.IsMissionDefeated = true;
                }
            }

            if (shireConfig.mission != null)
            {
                // bossMetadata must not be null once any shire has a mission.
                shire._IsBoss = _bossMetadata.Values.Any(b => b.shireId == shireConfig.id);

                if (shireConfig.mission.metaData != null)
                    shire._ArmyId = shireConfig.mission.metaData.armyId;

                shire._MapId = shireConfig.mission.mapId;
                shire._MaterialSwapId = shireConfig.mission.materialSwapId;
                shire._SpawnPointSetId = shireConfig.mission.spawnPointSetId;
                shire._ItemDataId = shireConfig.mission.itemDataId;
                // The mission type replaces the shire type from config and later picks the mission
                // class in Build.
                shire._Type = shireConfig.mission.type;
                shire._CreatedAt = shireConfig.mission.createdAt;

                // When respawnableAt is absent, only _IsReplaceable is set. _RespawnableAt keeps
                // its earlier value, because Clear does not reset it.
                if (shireConfig.mission.respawnableAt.HasValue)
                {
                    shire._IsReplaceable = true;
                    shire._RespawnableAt = shireConfig.mission.respawnableAt.Value;
                }
                else
                {
                    shire._IsReplaceable = false;
                }
                shire._MissionId = shireConfig.mission.id;
                shire._EnvironmentItems = shireConfig.mission.environmentItems;
                // With no progress entry the shire counts as 1 of 1; otherwise the stored current
                // and total values are copied.
                shire._CurrentProgress = shireConfig.progress == null ? 1 : shireConfig.progress.current;
                shire._TotalMissionAmount = shireConfig.progress == null ? 1 : shireConfig.progress.total;
                shire._CurrentProgress = shireConfig.progress == null ? 1 : shireConfig.progress.current;

                //rewards for beating the shire
                shire._Rewards = shireConfig.shireUnlockRewards.Select(reward => new Reward(reward, rewardActionPresenter)).ToArray();


                //rewardpreviews for missions
                if (shireConfig.mission.rewardPreviews != null)
                {
                    // When no previews are given, the field stays null from Clear.
                    shire._RewardPreviews = shireConfig.mission.rewardPreviews;
                }

                //loadingscreens
                shire._LoadingScreens = ParseLoadingScreens(shireConfig.mission.loadingScreens);

                // LoadArmy also sums the regiment scores into _ArmyScore. mission.army must not be
                // null, because its Length is read.
                shire.LoadArmy(shireConfig.mission.army);

                if (shireConfig.mission.strategy != null)
                {
                    shire._Strategy = shireConfig.mission.strategy.type;
                }

                // -1 means no limit. For example, a crushing indicator with turnLimit 10 and
                // lossLimit -1 makes HasCrushingVictory return true.
                shire._Turns = -1;
                shire._LossLimit = -1;

                if (shireConfig.mission.performanceIndicator != null)
                {
                    foreach (var indicator in shireConfig.mission.performanceIndicator)
                    {
                        if (indicator.Key.Equals(CRUSHING_ID))
                        {
                            shire._Turns = indicator.Value.turnLimit;
                            shire._LossLimit = indicator.Value.lossLimit;
                        }
                        else
                        {
                            // Dictionary.Add throws on a duplicate key. Clear emptied this
                            // dictionary earlier, so keys from a previous load do not collide.
                            shire.AdditionalPerformanceIndicators.Add(indicator.Key, indicator.Value);
                        }
                    }
                }

                // Create a playable mission
                var playableMission = _missionBuilder.Build(shire._Type);
                // Setup runs after every shire field above is filled, so it sees this load's
                // values.
                var uuid = GameFlowManager._PlayerState.uuid;
                playableMission.Setup(uuid, shire);

                // Keyed by shire id, which is what GetMission looks up.
                _playableMissions.Add(shire._Id, playableMission);
            }


        }
    }

    private Dictionary<LoadingScreenType, List<string>> ParseLoadingScreens(Dictionary<string, string[]> parsedLoadingScreens)
    {
        var loadingScreens = new Dictionary<LoadingScreenType, List<string>>();

        // A null map gives an empty dictionary, not null.
        if (parsedLoadingScreens != null)
        {
            foreach (var loadingScreen in parsedLoadingScreens)
            {
                // Each key string is converted to a LoadingScreenType. Two keys that give the same
                // type would make Add throw.
                var loadingScreenType = StringUtils.StringToLoadingScreenType(loadingScreen.Key);
                loadingScreens.Add(loadingScreenType, new List<string>(loadingScreen.Value));
            }
        }

        return loadingScreens;
    }

    public PointOfInterest GetPVSEPoi()
    {
        // Returns the first PVSE POI met while enumerating the dictionary, or null when there is
        // none.
        foreach (var poi in _pointOfInterests)
        {
            if (poi.Value.Type == PointOfInterestType.PVSE)
            {
                return poi.Value;
            }
        }

        return null;
    }

    public PointOfInterest GetHarbourPoi()
    {
        foreach (var poi in _pointOfInterests)
        {
            if (poi.Value.Type == PointOfInterestType.Harbour)
            {
                return poi.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Expeditions are found through the SkyArch type.
    /// </summary>
    public PointOfInterest GetExpeditionsPoi()
    {
        foreach (var poi in _pointOfInterests)
        {
            if (poi.Value.Type == PointOfInterestType.SkyArch)
            {
                return poi.Value;
            }
        }

        return null;
    }

    public PointOfInterest GetPointOfInterestForShire(string shireId)
    {
        if (_pointOfInterests.ContainsKey(shireId))
        {
            return _pointOfInterests[shireId];
        }

        return null;
    }

    /// <summary>
    /// Returns the live values view, so later changes to _shires show through it.
    /// </summary>
    public IEnumerable<Shire> GetShires()
    {
        return _shires.Values;
    }

    /// <summary>
    /// Returns the shire with the specified ID.
    /// </summary>
    public Shire GetShire(string shireId)
    {
        if (_shires.ContainsKey(shireId))
        {
            return _shires[shireId];
        }

        return null;
    }

    /// <summary>
    /// Returns all shires within a province.
    /// </summary>
    /// <param name="provinceID">Province ID.</param>
    /// <returns>The shires within a province.</returns>
    public List<Shire> GetShiresInProvince(string provinceID)
    {
        if (_provinces.ContainsKey(provinceID))
        {
            // Returns the stored list itself, so a caller's changes alter the province.
            return _provinces[provinceID];
        }

        return null;
    }

    /// <summary>
    /// Returns a playable mission for a shire with the given ID.
    /// </summary>
    public APlayableMission GetMission(string shireId)
    {
        // _playableMissions is null until LoadFromUserState has run, so calling this earlier
        // throws.
        if (_playableMissions.ContainsKey(shireId))
        {
            return _playableMissions[shireId];
        }
        return null;
    }
}
