/*
 * Runs the world map scene: it caches each shire's scene objects, puts mission and
 * point-of-interest indicators on shires, turns taps into shire callbacks through a raycast,
 * places the camera on load, and sends leaderboard, liberation and new-season popups to a shared
 * popup queue. Init must run first. It wires the events, builds the shire cache before indicators
 * are placed (they look up shires in it), and defers shop objects, camera placement and
 * leaderboard claims to the main thread. Province events re-run the indicator updates, and Destroy
 * unsubscribes and drops references. The last played shire id travels through PlayerPrefs from
 * SaveShireAsLastPlayedMission to PositionCamera.
 */
using HeroUI;
using Hero.Controllers;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class WorldMapViewController{

    // PlayerPrefs keys
    private const string LAST_PLAYED_MISSION_PLAYER_PREFS = "WorldMapViewController.LAST_PLAYED_MISSION_PLAYER_PREFS";

    /// <summary>
    /// Created in Init under the UI root panel and handed to each PointOfInterestElement.
    /// </summary>
    public GameObject _WorldMapElementsHolder{ get; private set; }
    
    private WorldMapViewHandler _handler;

    private TapRecognizer _tapRecognizer;

    private ProvinceController _provinceController;
    private WorldMapController _worldMapController;
    private ShopController _shopController;
    private GameConfig _gameConfig;

    private Camera _camera;
    /// <summary>
    /// Holds both shire collision colliders (added by CacheShireVisuals) and indicator colliders
    /// (added by LoadAndPlaceProgressObject), so OnTap can turn any raycast hit into a shire id.
    /// </summary>
    private Dictionary<Collider, string> _colliderShireMap = new Dictionary<Collider, string>();
    /// <summary>
    /// Keyed by shire id and filled in CacheShireVisuals, only for shires whose continent mesh was
    /// found in the scene. Several methods index it directly and assume the shire is present.
    /// </summary>
    private Dictionary<string, WorldMap.ShireView> _shireViews = new Dictionary<string, WorldMap.ShireView>();
    /// <summary>
    /// At most one indicator per shire id. The first element placed on a shire creates it and later
    /// elements reuse it. LoadAndPlaceProgressObjects replaces the dictionary.
    /// </summary>
    private Dictionary<string, GameObject> _battleDetailsIndicators;
    /// <summary>
    /// Records which owned shop item has claimed each clickable map object; rebuilt by
    /// UpdateClickableShopElements.
    /// </summary>
    private Dictionary<GameObject, ShopItem> _worldMapShopItems;
    private List<GameObject> _allClickableShopElements;

    private Transform _progressObjectHolder;
    private Transform _particleObjectHolder;

    /// <summary>
    /// Indicator whose animator is in the Selected state; set by SelectShire and cleared by
    /// DeselectCurrentlySelectedShire.
    /// </summary>
    private GameObject _currentIndicator;

    private ProvinceExplorationController _provinceExplorationController;

    private WorldMapPopupQueue _popupQueue;

    private HeroUI.IUIExecutor _uiExecutor;
    private HeroUI.Presenter.IViewPresenter _viewPresenter;
    private HeroUI.IUnityResourceInstantiator _uiInstantiator;

    /// <summary>
    /// PointOfInterestElement per POI Id, filled by CreatePointOfInterestElement. Destroy sets it
    /// to null, which is why readers check it for null.
    /// </summary>
    private Dictionary<string, PointOfInterestElement> _poiElements;

    /// <summary>
    /// When true, OnTap returns right after reporting the tap to the tutorial.
    /// </summary>
    private bool _interactionDisabled;

    public void Init(TapRecognizer tapRecognizer, WorldMapViewHandler handler,
                     WorldMapController worldMapController,
                     ProvinceController provinceController, GameConfig gameConfig,
                     ShopController shopController, 
                     HeroUI.IUIExecutor uiExecutor, HeroUI.Presenter.IViewPresenter viewPresenter,
                     HeroUI.IUnityResourceInstantiator uiInstantiator,
                     IPopupFactory popupFactory,
                     WorldMapPopupQueue popupQueue)
    {
        _handler = handler;
        _worldMapController = worldMapController;
        _provinceController = provinceController;
        _gameConfig = gameConfig;

        _tapRecognizer = tapRecognizer;
        // Every tap now reaches OnTap; Destroy removes this handler.
        _tapRecognizer.OnGesture += OnTap;

        _shopController = shopController;

        _uiExecutor = uiExecutor;
        _viewPresenter = viewPresenter;
        _poiElements = new Dictionary<string, PointOfInterestElement>();

        _WorldMapElementsHolder = new GameObject("WorldMapElements");
        _WorldMapElementsHolder.AddComponent<MainScreenObject>();
        _WorldMapElementsHolder.transform.parent = UiUtils.RootPanel.transform;
        _WorldMapElementsHolder.transform.localPosition = Vector3.zero;
        _WorldMapElementsHolder.transform.localScale = Vector3.one;

        _camera = _handler._TravelCamera;
        // The travel camera is registered so that screen services know which camera renders the
        // map.
        ScreenServices.Instance.ScreenView.RegisterWorldMapCamera(_camera);
        _uiInstantiator = uiInstantiator;

        _popupQueue = popupQueue;

        // The exploration controller gets this instance, so it can call back into the public
        // methods here.
        _provinceExplorationController =
            new ProvinceExplorationController(_provinceController, GameFlowManager._TimerController,
                                              GameFlowManager._SupplyController, uiInstantiator, popupFactory,
                                              this, _viewPresenter, _uiExecutor);

        // All three province events lead to POI refreshes; Destroy removes them.
        _provinceController._OnProvinceDiscovered += OnProvinceDiscovered;
        _provinceController._OnProvinceUnlockRunning += OnProvinceRunning;
        _provinceController._OnProvinceUnlockStart += OnProvinceUnlockStart;

        // Must come before LoadAndPlaceProgressObjects, which reads token positions and shire data
        // from _shireViews.
        CacheShireVisuals();

        _provinceExplorationController.ShowProvinceExplorations();

        LoadAndPlaceProgressObjects();

        // Handed to ScheduleOnMainThread instead of running inline. Shop objects are loaded before
        // they are updated because UpdateClickableShopElements walks the list that
        // LoadClickableShopElements creates.
        GameFlowManager.ScheduleOnMainThread(delegate () {
            LoadClickableShopElements();
            UpdateClickableShopElements();
            PositionCamera();
            ShowLeadeboardRewardIfNecessary();
            return;
        });

        // Either PVSE event refreshes the material of the shire that holds the PVSE point of
        // interest.
        viewPresenter.PVSEPresenter.OnStateChangeTimeout += UpdatePVSEShire;
        viewPresenter.PVSEPresenter.OnMountAssault += UpdatePVSEShire;

        _popupQueue.Refresh();
    }

    /// <summary>
    /// Only the one shire returned by GetPVSEPoi is refreshed, not the whole map.
    /// </summary>
    private void UpdatePVSEShire()
    {
        RefreshMaterialOfShire(_worldMapController.GetPVSEPoi().ShireId);
    }
    
    /// <summary>
    /// Unsubscribes from every event Init subscribed to, saves the camera and drops references.
    /// Collections are emptied before they are nulled.
    /// </summary>
    public void Destroy()
    {
        DebugLog.Info("Destroying WorldMapViewController");

        _viewPresenter.PVSEPresenter.OnStateChangeTimeout -= UpdatePVSEShire;
        _viewPresenter.PVSEPresenter.OnMountAssault -= UpdatePVSEShire;

        if (_tapRecognizer != null) {
            _tapRecognizer.OnGesture -= OnTap;
        }
        if (_provinceController != null) {
            _provinceController._OnProvinceDiscovered -= OnProvinceDiscovered;
            _provinceController._OnProvinceUnlockRunning -= OnProvinceRunning;
            _provinceController._OnProvinceUnlockStart -= OnProvinceUnlockStart;
        }
        if (_poiElements != null) {
            _poiElements.Clear();
            _poiElements = null;
        }

        _tapRecognizer = null;
        // Runs before the camera reference is cleared, so the current view can be restored later
        // by CameraUtils.LoadCameraPosition.
        StoreCameraPosition();

        _camera = null;
        _handler = null;
        _worldMapController = null;
        _shopController = null;
        _provinceController = null;
        _gameConfig = null;

        _provinceExplorationController = null;

        _currentIndicator = null;
        if (_allClickableShopElements != null) _allClickableShopElements.Clear();
        _allClickableShopElements = null;
        if (_worldMapShopItems != null) _worldMapShopItems.Clear();
        _worldMapShopItems = null;
    }

    public void StoreCameraPosition()
    {
        CameraUtils.StoreCameraPosition();
    }

    /// <summary>
    /// Callers pass a key of _PointOfInterests (a shire id, as OnProvinceDiscovered uses it). It is
    /// turned into the POI's own Id before _poiElements is searched. Returns null when either
    /// lookup misses or after Destroy.
    /// </summary>
    public PointOfInterestElement GetPoiElement(string Id)
    {
        if(_worldMapController._PointOfInterests.ContainsKey(Id))
        {
            PointOfInterest poi = _worldMapController._PointOfInterests[Id];
            if(_poiElements != null && _poiElements.ContainsKey(poi.Id))
            {
                PointOfInterestElement element = _poiElements[poi.Id];
                return element;
            }
        }

        return null;
    }

    /// <summary>
    /// Refreshes every POI that has an element, with the same active rule used at creation. An
    /// element is active when its owning province is unlocking, or when that province is in
    /// _NextProvinces and no province is unlocking. Example: the province is next, and
    /// GetProvinceUnlocking returns an empty string, so the element is active. If another province
    /// is unlocking, it is inactive.
    /// </summary>
    private void UpdatePOIs(string provinceId)
    {
        foreach(KeyValuePair<string, PointOfInterest> kvp in _worldMapController._PointOfInterests)
        {
            if(_poiElements != null && _poiElements.ContainsKey(kvp.Value.Id))
            {
                PointOfInterestElement element = _poiElements[kvp.Value.Id];
                string owningProvID = _shireViews[kvp.Value.ShireId].shire._ProvinceId;
                ProvinceController.Province province = _provinceController.GetProvince(owningProvID);
                APlayableMission playableMission = _worldMapController.GetMission(kvp.Value.ShireId);
                bool isReachableAsNextProvince = _provinceController._NextProvinces.Contains(owningProvID);

                element.Update(playableMission,
                               province._IsUnlocking || (isReachableAsNextProvince && string.IsNullOrEmpty(_provinceController.GetProvinceUnlocking()))
                              );
            }
        }
    }

    /// <summary>
    /// Both unlock events lead to the same full POI refresh.
    /// </summary>
    void OnProvinceRunning(string provinceId)
        => UpdatePOIs(provinceId);

    private void OnProvinceUnlockStart(string provinceId)
        => UpdatePOIs(provinceId);

    /// <summary>
    /// For each playable mission on a shire of the newly discovered province, this either places a
    /// mission element or unblocks the shire's POI element, then re-evaluates that POI element.
    /// After the loop it hides the province border, plays unlock particles and refreshes all shire
    /// materials.
    /// </summary>
    private void OnProvinceDiscovered(string id)
    {
        // This is a deferred LINQ query, so it is enumerated again each time the Where below calls
        // Contains.
        var provinceShires = _worldMapController.GetShiresInProvince(id).Select(shire => shire._Id);
        _viewPresenter.LeaderboardsCtrl.CheckNewSeason();
        foreach (KeyValuePair<string, APlayableMission> pMissionKVP in _worldMapController._PlayableMissions.Where(
                                                                         missionKVP => provinceShires.Contains(missionKVP.Key)))
        {
            // A reachable shire, or a shire without a POI, gets a mission element and new-mission
            // particles. No second indicator appears for the shire, because
            // LoadAndPlaceProgressObject reuses the existing one.
            bool shireIsReachableOrHasNoPOI = pMissionKVP.Value._Shire._Reachable || !_worldMapController._PointOfInterests.ContainsKey(pMissionKVP.Key);
            PointOfInterestElement element = GetPoiElement(pMissionKVP.Key);
            if(shireIsReachableOrHasNoPOI)
            {
                CreateMissionElement(pMissionKVP.Value);
                ShowParticlesForNewProgressObject(pMissionKVP.Value);
            }
            else
            {
                //in case mission moved shire
                if(element != null)
                    element.Unblock();
            }

            // Uses the same active rule as UpdatePOIs, now with the mission from this loop.
            if(element != null)
            {
                PointOfInterest poi = _worldMapController._PointOfInterests[pMissionKVP.Key];
                string owningProvID = _shireViews[poi.ShireId].shire._ProvinceId;
                bool isReachableAsNextProvince = _provinceController._NextProvinces.Contains(owningProvID);
                ProvinceController.Province province = _provinceController.GetProvince(owningProvID);

                element.Update(pMissionKVP.Value,
                               province._IsUnlocking || (isReachableAsNextProvince && string.IsNullOrEmpty(_provinceController.GetProvinceUnlocking()))
                              );
            }
        }

        // Passing false hides the border object of the discovered province.
        UpdateProvinceBorder(id, false);

        ShowParticlesForDiscoveredProvince(id);
        RefreshShireMaterials();
    }

    /// <summary>
    /// Plays a fixed conquest effect at the shire's token position; _shireViews must contain the
    /// shire.
    /// </summary>
    void ShowParticlesForWonBattle(string shireId)
    {
        Transform particlePosition = _shireViews[shireId].tokenPosition;
        string particlePath = NamingConventions.Assets.WorldMapParticlePath("Map_ConqueredShire_PP_01");
        ShowParticles(particlePath, particlePosition.position);
    }

    /// <summary>
    /// The effect comes from the battle type's config, but it plays only when the mission's shire
    /// is reachable.
    /// </summary>
    void ShowParticlesForNewProgressObject(APlayableMission playableMission)
    {
        Transform particlePosition = _shireViews[playableMission._ShireId].tokenPosition;
        BattleTypeConfig typeConfig = _gameConfig.GetTypeConfig(playableMission._BattleType);
        string particlePath = NamingConventions.Assets.WorldMapParticlePath(typeConfig._NewMissionParticle);

        if(playableMission._Shire._Reachable)
        {
            ShowParticles(particlePath, particlePosition.position);
        }
    }

    /// <summary>
    /// Walks all shires and plays the unlock effect on those in the province that have a playable
    /// mission on a reachable shire. Shires without a mission get no effect.
    /// </summary>
    void ShowParticlesForDiscoveredProvince(string provinceId)
    {
        foreach(Shire shire in _worldMapController.GetShires())
        {
            if(shire._ProvinceId == provinceId)
            {
                Transform particlePosition = _shireViews[shire._Id].tokenPosition;
                string particlePath = NamingConventions.Assets.WorldMapParticlePath("Map_ProvinceUnlock_Pt_01");
                if(_worldMapController._PlayableMissions.ContainsKey(shire._Id))
                {
                    APlayableMission playableMission = _worldMapController._PlayableMissions[shire._Id];

                    if(playableMission._Shire._Reachable)
                    {
                        ShowParticles(particlePath, particlePosition.position);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the prefab by path and creates an instance at a world position, under a holder at the
    /// scene root that is created on first use.
    /// </summary>
    private void ShowParticles(string particlePath, Vector3 position)
    {
        if(_particleObjectHolder == null)
        {
            _particleObjectHolder = new GameObject("ParticleObjectHolder").transform;
        }

        GameObject particlePrefab = ResourcesManager.Instance.Load(particlePath) as GameObject;
        GameObject particle = GameObject.Instantiate(particlePrefab);
        particle.transform.parent = _particleObjectHolder;
        particle.transform.position = position;
    }

    /// <summary>
    /// Rebuilds all indicators: it clears the POI elements and the indicator map, places missions
    /// first and then POIs. Because of this order, a shire with both keeps the mission's indicator,
    /// and the POI only gets its collider mapped to that indicator.
    /// </summary>
    void LoadAndPlaceProgressObjects()
    {
        _poiElements.Clear();

        if(_progressObjectHolder == null)
        {
            _progressObjectHolder = new GameObject().transform;
            _progressObjectHolder.name = "ProgressObjectHolder";
        }

        _battleDetailsIndicators = new Dictionary<string, GameObject>();

        foreach(KeyValuePair<string, APlayableMission> pMissionKVP
            in _worldMapController._PlayableMissions)
        {
            // PVSE missions and missions on unreachable shires get no element here.
            if(pMissionKVP.Value._Shire._Reachable && !pMissionKVP.Value.IsPVSE)
            {
                CreateMissionElement(pMissionKVP.Value);
            }
        }

        foreach(PointOfInterest poi in _worldMapController._PointOfInterests.Values)
        {
            CreatePointOfInterestElement(poi);
        }

        // Switching the holder off and on again runs OnDisable and then OnEnable on every
        // indicator under it.
        _progressObjectHolder.gameObject.SetActive(false);
        _progressObjectHolder.gameObject.SetActive(true);

        RefreshShireMaterials();
    }

    /// <summary>
    /// The indicator prefab path normally comes from the mission's indicator id. When a Boss-type
    /// POI sits on the same shire, the path becomes "WorldMap/BattleIndicators/Boss" and the POI's
    /// art id is passed along.
    /// </summary>
    private void CreateMissionElement(APlayableMission mission)
    {
        string indicatorPath = NamingConventions.Assets.WorldMapBattleIndicatorPath(mission._IndicatorId);
        string artId = string.Empty;
        PointOfInterest poi;
        if(_worldMapController._PointOfInterests.ContainsKey(mission._ShireId))
        {
            poi = _worldMapController._PointOfInterests[mission._ShireId];
            if(poi.Type == PointOfInterestType.Boss)
            {
                indicatorPath = $"{"WorldMap/BattleIndicators"}/Boss";
                artId = poi.ArtId;
            }
        }

        var missionElement = new MissionElement(mission, _shireViews[mission._ShireId],
                                           indicatorPath, artId, _uiExecutor, _viewPresenter);
        LoadAndPlaceProgressObject(missionElement);
    }

    /// <summary>
    /// Does nothing for POIs whose shire has no cached view. The mission passed on may be null when
    /// the shire has none. An element with the same POI Id is overwritten.
    /// </summary>
    private void CreatePointOfInterestElement(PointOfInterest poi)
    {
        if(_shireViews.ContainsKey(poi.ShireId))
        {
            APlayableMission playableMission = null;
            if(_worldMapController._PlayableMissions.ContainsKey(poi.ShireId))
            {
                playableMission = _worldMapController._PlayableMissions[poi.ShireId];
            }

            string owningProvID = _shireViews[poi.ShireId].shire._ProvinceId;
            ProvinceController.Province province = _provinceController.GetProvince(owningProvID);
            bool isReachableAsNextProvince = _provinceController._NextProvinces.Contains(owningProvID);

            WorldMapElement poiElement = new PointOfInterestElement(poi, _shireViews[poi.ShireId],
                                                                    province._IsUnlocking || (isReachableAsNextProvince && string.IsNullOrEmpty(_provinceController.GetProvinceUnlocking()))
                                                                    , playableMission, _uiExecutor, _viewPresenter
                                                                    , _uiInstantiator, _WorldMapElementsHolder);

            _poiElements[poi.Id] = poiElement as PointOfInterestElement;

            LoadAndPlaceProgressObject(poiElement);
        }
    }
    
    // Called only once. Caches all visual aspects of the Shires
    private void CacheShireVisuals()
    {
        // The clear means a repeated call starts from an empty cache. Add below would throw on a
        // shire id that is still present.
        _shireViews.Clear();

        foreach(var shire in _worldMapController.GetShires())
        {
            // For art id X this searches "Map_Continent_01_01/X_Mesh". Shires whose mesh is not
            // found get no ShireView and cannot be tapped, focused or pulsed.
            string continentPath = string.Format("Map_Continent_01_01/{0}_Mesh", shire._ArtId);
            GameObject continent = GameObject.Find(continentPath);

            GameObject props = GameObject.Find(string.Format("PropsAnimated/{0}", shire._ArtId));
            if (continent == null)
                continue;
            // Find colliders
            var collider = continent.transform.FindChild(string.Format("{0}_Collision", shire._ArtId)).GetComponent<Collider>();
            var border = continent.transform.FindChild(string.Format("{0}_Border", shire._ArtId)).GetComponent<MeshRenderer>();
            var tokenPosition = continent.transform.FindChild(string.Format("{0}_TokenPos", shire._ArtId));
            var mapFeedback = continent.transform.FindChild(string.Format("{0}_Map", shire._ArtId)).GetComponent<WorldMapShireFeedback>();

            // These renderers are optional: each one is stored under its suffix name only if the
            // child exists.
            string[] shireAssets = new[] {"Map", "Props", "River"};

            Dictionary<string, Renderer> assets = new Dictionary<string, Renderer>();
            foreach (var asset in shireAssets)
            {
                var transform =
                continent.transform.FindChild(string.Format("{0}_{1}", shire._ArtId, asset));
                if (transform != null)
                {
                    assets.Add(asset, transform.GetComponentInChildren<Renderer>());
                }
            }

            // Animated props live under a separate "PropsAnimated" root and are stored under the
            // key "Props_Animated".
            if (props != null)
            {
                var propsType = "Props_Animated";
                var animatedTransform = props.transform.FindChild(string.Format("{0}_{1}", shire._ArtId, propsType));
                if (animatedTransform != null)
                {
                    assets.Add(propsType, animatedTransform.GetComponentInChildren<Renderer>());            
                }
            }

            var shireView = new WorldMap.ShireView()
            {
                shire = shire,
                assets = assets,
                border = border,
                collider = collider,
                mapFeedback = mapFeedback,
                tokenPosition = tokenPosition,
            };
            _shireViews.Add(shire._Id, shireView);

            // Maps the shire's collision collider so OnTap can resolve a hit on the map ground.
            _colliderShireMap[collider] = shire._Id;
        }
    }

    /// <summary>
    /// Looks for "&lt;provinceId&gt;_Border" under the "C01_ProvinceBorders" object and sets
    /// whether it is active. It does nothing if either object is missing.
    /// </summary>
    public void UpdateProvinceBorder(string provinceId, bool show)
    {
        GameObject gameobject = GameObject.Find("C01_ProvinceBorders");
        if(gameobject != null)
        {
            Transform child = gameobject.transform.FindChild(provinceId + "_Border");
            if(child != null)
            {
                child.gameObject.SetActive(show);
            }
        }
    }

    /// <summary>
    /// Gives each shire one indicator and maps its collider to the shire. A shire that already has
    /// an indicator keeps it, and CreateIndicator is not called again. Unreachable shires and null
    /// indicators get no entry.
    /// </summary>
    private void LoadAndPlaceProgressObject(WorldMapElement worldMapElement)
    {
        Shire shire = worldMapElement.ShireView.shire;
        // Elements whose shire view carries no shire are skipped entirely.
        if(shire == null) return;

        string shireId = shire._Id;
        GameObject goProgress = null;
        if (!_battleDetailsIndicators.ContainsKey(shireId))
        {
            if (shire._Reachable)
            {
                Transform indicatorPosition = _shireViews[shireId].tokenPosition;
                goProgress = worldMapElement.CreateIndicator();
                if(goProgress != null)
                {
                    goProgress.transform.localPosition = indicatorPosition.transform.localPosition;
                    goProgress.transform.parent = _progressObjectHolder;
                    _battleDetailsIndicators.Add(shireId, goProgress);
                }
            }
        }
        else
        {
            goProgress = _battleDetailsIndicators[shireId];
        }

        // Runs for both new and reused indicators, so taps on the indicator itself resolve to the
        // shire.
        if (goProgress != null)
        {
            Collider collider = goProgress.GetComponentInChildren<Collider>();
            if (collider != null)
            {
                _colliderShireMap[collider] = shireId;
            }
        }
    }

    /// <summary>
    /// Shires without an indicator are ignored.
    /// </summary>
    public void SetIndicatorVisibility(string shireId, bool value)
    {
        if (_battleDetailsIndicators.ContainsKey(shireId))
            _battleDetailsIndicators[shireId].SetActive(value);
    }

    /// <summary>
    /// Finds the continent config whose Id matches the shire's continent. Array.Find yields null
    /// when none matches, and that null is passed to Refresh.
    /// </summary>
    private void RefreshMaterialOfShire(string shireId)
    {
        if (_shireViews.ContainsKey(shireId))
        {
            WorldMap.ShireView view = _shireViews[shireId];
            view.Refresh(System.Array.Find(_handler.ConfigObject.Config.Continents,
                                           c => c.Id == view.shire._ContinentId
                                           )
                        );
        }
    }

    /// <summary>
    /// Applies the same continent lookup to every cached shire.
    /// </summary>
    private void RefreshShireMaterials()
    {
        foreach (var shireView in _shireViews)
        {
            shireView.Value.Refresh(System.Array.Find(_handler.ConfigObject.Config.Continents,
                                                      c => c.Id == shireView.Value.shire._ContinentId
                                                     )
                                   );
        }
    }
    
    /// <summary>
    /// Turns taps back on, lets the handler start its own interaction, then refreshes the popup
    /// queue.
    /// </summary>
    public void StartInteraction()
    {
        EnableInteraction();
        if(_handler != null)
            _handler.StartInteraction();
        if(_popupQueue != null)
            _popupQueue.Refresh();
    }

    public void StopInteraction()
    {
        DisableInteraction();
        if(_handler != null)
            _handler.StopInteraction();
    }

    /// <summary>
    /// Enabled sets _lumin 0 and _lightContrib 1; disabled sets 1 and 0.2. Reading
    /// renderer.materials gives this renderer its own material instances, so renderers that share a
    /// material are not changed.
    /// </summary>
    void ChangeMaterials(bool enable, Renderer renderer)
    {
        foreach (Material material in renderer.materials)
        {
            material.SetFloat("_lumin", enable ? 0 : 1);
            material.SetFloat("_lightContrib", enable ? 1 : 0.2f);
        }
    }

    private void LoadClickableShopElements()
    {
        var clickableShopElements = _handler._GatchaShips;
        // Copies the handler's gatcha ship objects once; UpdateClickableShopElements then only
        // toggles them.
        _allClickableShopElements = new List<GameObject>(clickableShopElements.Select(t => t.gameObject));
        
        _worldMapShopItems = new Dictionary<GameObject, ShopItem>();
    }

    /// <summary>
    /// Hides all shop objects, then gives each owned item the first object in list order that is
    /// named in its map spots and not yet claimed. Example: two items both list "A" and "B"; the
    /// first gets A, the second skips A and takes B.
    /// </summary>
    private void UpdateClickableShopElements()
    {
        foreach (var elem in _allClickableShopElements)
            elem.SetActive(false);

        _worldMapShopItems.Clear();

        var lstShopItems = _shopController.ShopUserOwnedItems(true);
        foreach (var shopItem in lstShopItems)
        {
            foreach (var elem in _allClickableShopElements)
            {
                if (shopItem._SpotsOnWorldMap.Contains(elem.name))
                {
                    if (!_worldMapShopItems.ContainsKey(elem))
                    {
                        elem.SetActive(true);
                        _worldMapShopItems.Add(elem, shopItem);
                        // The break limits each shop item to one map object.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// If a stored last-played shire exists, the camera snaps to it, centered at the default zoom
    /// with no animation. A won battle then adds particles and a liberation reward. Otherwise the
    /// camera position saved by CameraUtils is loaded.
    /// </summary>
    private void PositionCamera()
    {
        string lastMissionId = PlayerPrefs.GetString(LAST_PLAYED_MISSION_PLAYER_PREFS, string.Empty);
        bool doesLastPlayedMissionExist = !string.IsNullOrEmpty(lastMissionId);
        bool isLastPlayedShireOnShireList = _worldMapController.GetShire(lastMissionId) != null;

        if (doesLastPlayedMissionExist && isLastPlayedShireOnShireList)
        {
            Vector2 relativeScreenPosition = new Vector2(0.5f, 0.5f); // Zentrum
            float zoomLevel = CameraUtils.singleton.CameraSettings.defaultZoom;
            var animate = false;
            var duration = 0.25f;
            FocusShire(lastMissionId, zoomLevel, relativeScreenPosition, animate, duration);

            // Must run before DeleteKey below, because WasLastLevelWon reads the same PlayerPrefs
            // key.
            if (WasLastLevelWon())
            {
                ShowParticlesForWonBattle(lastMissionId);
                ShowShireLiberationRewardIfNecessary(lastMissionId);
            }

            // Delete last played entry from PlayerPrerfs to prevent replaying the same animation
            // everytime the Worldmap is reloaded
            PlayerPrefs.DeleteKey(LAST_PLAYED_MISSION_PLAYER_PREFS);
        }
        else
        {
            CameraUtils.LoadCameraPosition();
        }
    }

    /// <summary>
    /// A win is inferred when no playable mission remains on the last played shire. Example:
    /// mission on shire S finished and removed means won; mission still listed means it can be
    /// replayed, so not won.
    /// </summary>
    private bool WasLastLevelWon()
    {
        string lastMissionID = PlayerPrefs.GetString(LAST_PLAYED_MISSION_PLAYER_PREFS);
        bool missionCouldBeReplayed = _worldMapController._PlayableMissions.ContainsKey(lastMissionID);

        return missionCouldBeReplayed == false;
    }

    /// <summary>
    /// Creates an empty object under the holder, positioned at the province's name anchor.
    /// </summary>
    private GameObject CreateGameObjectForProvince(string provinceId, Transform provinceHolder)
    {
        GameObject go = new GameObject("ProvinceGo");
        go.transform.parent = provinceHolder;

        ProvinceController.Province province = _provinceController.GetProvince(provinceId);
        Vector3 position = CalculateProvincePosition(province._Id);
        go.transform.position = position;

        return go;
    }

    /// <summary>
    /// Only the currently selected indicator is updated, and it shows the mission for shireId.
    /// Nothing happens when no indicator is selected or it has no BattleIndicator component.
    /// </summary>
    public void RefreshSkullsOfShire(string shireId)
    {
        if (_currentIndicator != null)
        {
            BattleIndicator indicator = _currentIndicator.GetComponent<BattleIndicator>();
            if (indicator != null)
            {
                indicator.ShowMission(_viewPresenter.GetMission(shireId), true);
            }
        }
    }

    /// <summary>
    /// Uses the scene object "&lt;provinceId&gt;_NamePos" and returns its local, not world,
    /// position.
    /// </summary>
    public Vector3 CalculateProvincePosition(string provinceId)
    {
        GameObject gameObject = GameObject.Find($"{provinceId}_NamePos");
        return gameObject.transform.localPosition;
    }

    //Disable all kind of interaction incl. touch (e.g. when Popup active)
    public void DisableInteraction()
    {
        _interactionDisabled = true;
    }

    public void EnableInteraction()
    {
        _interactionDisabled = false;
    }

    /// <summary>
    /// Every tap is reported to the tutorial first, even when interaction is disabled. Outside the
    /// world map state a tap only reopens the world map. Otherwise the raycast is limited to
    /// physics layer 13 and 200 units. A mapped collider pulses the shire for 0.1 and calls its
    /// onTap handlers. An unmapped collider, a shire with no handlers, or no hit all reopen the
    /// world map.
    /// </summary>
    private void OnTap(Gesture gesture)
    {
        GameFlowManager._TutorialController.HandleTutorialGameAction(Tutorial.TutorialGameAction.Any, string.Empty);

        if (_interactionDisabled)
            return;

        if (_uiExecutor.CurrentState != HeroUI.State.WorldMap)
        {
            _uiExecutor.OpenWorldMap();
            return;
        }

        RaycastHit hit = new RaycastHit();
        int layerMask = 1 << 13;

        //get shire from collider
        if(Physics.Raycast(_camera.ScreenPointToRay(gesture.Position), out hit, 200f, layerMask))
        {
            if(hit.collider != null)
            {
                if (_colliderShireMap.ContainsKey(hit.collider))
                {
                    string clickedShireId = _colliderShireMap[hit.collider];

                    // The pulse runs for any mapped shire with a view, whether or not it has tap
                    // handlers.
                    if (_shireViews.ContainsKey(clickedShireId))
                    {
                        _shireViews[clickedShireId].mapFeedback.PulseOverbrightOnShire(0.1f);
                    }

                    if (_shireViews[clickedShireId].onTap != null)
                    {
                        _shireViews[clickedShireId].onTap(clickedShireId);
                        NGUITools.PlaySound(_handler.TapBattleShireSound);
                    }
                    else
                    {
                        NGUITools.PlaySound(_handler.TapEmptyShireSound);
                        _uiExecutor.OpenWorldMap();
                    }
                }
                else
                {
                    _uiExecutor.OpenWorldMap();
                }
            }
        }
        else
        {
            _uiExecutor.OpenWorldMap();
        }
    }

    /// <summary>
    /// Delegates directly to the world map controller.
    /// </summary>
    public PointOfInterest GetPointOfInterestForShire(string shireId)
    {
        return _worldMapController.GetPointOfInterestForShire(shireId);
    }

    /// <summary>
    /// Clears the Selected flag on the old indicator before dropping the reference; a null
    /// indicator is ignored.
    /// </summary>
    public void DeselectCurrentlySelectedShire()
    {
        SetIndicatorState(_currentIndicator, false);
        _currentIndicator = null;
    }

    /// <summary>
    /// The default of -1 is passed unchanged to PulseOverbrightOnShire; shires without a view are
    /// ignored.
    /// </summary>
    public void PulseShire(string shireId, float timeToPulse = -1f)
    {
        if (_shireViews.ContainsKey(shireId))
        {
            _shireViews[shireId].mapFeedback.PulseOverbrightOnShire(timeToPulse);
        }

    }

    /// <summary>
    /// Deselecting first keeps at most one indicator selected. A shire without an indicator leaves
    /// nothing selected.
    /// </summary>
    public void SelectShire(string shireId)
    {
        DeselectCurrentlySelectedShire();

        if (_battleDetailsIndicators.ContainsKey(shireId))
        {
            _currentIndicator = _battleDetailsIndicators[shireId];
            SetIndicatorState(_currentIndicator, true);
        }
    }

    /// <summary>
    /// Only a redeemed liberation reward for this shire starts the tutorial entry point and queues
    /// the reward popup.
    /// </summary>
    private void ShowShireLiberationRewardIfNecessary(string shireId)
    {
        var rewardToken = GameFlowManager._RewardTokenController.GetRedeemedShireLiberationReward(shireId);
        if (rewardToken != null)
        {
            // start shire liberation tutorial.
            GameFlowManager._TutorialController.TryStartingTutorial(Tutorial.TutorialEntryPoint.ShireLiberated, shireId);

            var popupOp = new ShireLiberationPopupOperation(rewardToken.Rewards, _viewPresenter);

            if (popupOp != null && _popupQueue != null)
            {
                _popupQueue.AddPopup(popupOp);
            }
        }
    }

    /// <summary>
    /// The three callbacks are assigned, which replaces any earlier handlers, before pending
    /// rewards are claimed. Each reward result can queue popups, and finishing all transactions
    /// checks for a new season.
    /// </summary>
    private void ShowLeadeboardRewardIfNecessary()
    {
        _viewPresenter.LeaderboardsCtrl.OnTransactionRewards = OnLeaderboardTransactionResult;
        _viewPresenter.LeaderboardsCtrl.OnAllTransactionsFinished = OnAllTransactionsFinished;
        _viewPresenter.LeaderboardsCtrl.OnNewSeasonStarted = OnNewSeasonStarted;
        _viewPresenter.LeaderboardsCtrl.ClaimPendingRewards();
    }

    /// <summary>
    /// A popup is queued only when the presenter reports pending daily rewards.
    /// </summary>
    public void ShowDailyLoginRewardsPopupIfNecessary()
    {
        DailyLoginRewardsPopupOperation popupOp =
            _viewPresenter.DailyLoginRewardsPresenterSource.CreatePopupOperationIfPendingRewardsOtherwiseNull();
        if (popupOp != null && _popupQueue != null)
        {
            _popupQueue.AddPopup(popupOp);
        }
    }

    /// <summary>
    /// The subscription controller decides whether to append an operation to the popup queue.
    /// </summary>
    public void TriggerSubscriptionOperation()
    {
        bool operationTriggered = GameFlowManager._SubscriptionController.AppendOperationIfPendingAction(_popupQueue);
        
    }

    private void ShowNewSeasonIfNecessary()
    {
        _viewPresenter.LeaderboardsCtrl.CheckNewSeason();
    }

    void OnNewSeasonStarted(string seasonId)
    {
        _popupQueue.AddPopup(new NewSeasonPopupOperation(seasonId));
    }

    private void OnAllTransactionsFinished()
    {
        ShowNewSeasonIfNecessary();
    }

    /// <summary>
    /// Chooses at most one popup, in priority order: rewards, then bracket change, then new season.
    /// The -1 defaults remain when there is no current season state. Example: previous bracket 2,
    /// current 3, no rewards gives the bracket popup for 3. No previous state, current bracket 1
    /// and no rewards gives the same popup type via newSeason.
    /// </summary>
    private void OnLeaderboardTransactionResult(HeroUI.Leaderboard.ParsedLeaderboardTransactionResult transactionResult,
                                                ParsedPendingAction pendingAction)
    {
        int bracket = -1; // -1 --> invalid value
        int rank = -1;
        int tier = -1;
        string seasonId = string.Empty;

        // Get the season ID
        seasonId = (string)pendingAction.details["seasonId"];

        bool newSeason = false;
        bool bracketChanged = false;

        if (transactionResult.currentSeasonState != null)
        {
            if (transactionResult.previousSeasonState != null)
            {
                // Show a different popup if the bracket has changed
                bracketChanged = transactionResult.currentSeasonState.bracket > transactionResult.previousSeasonState.bracket
                                    && transactionResult.rewards == null; // No rewards in the current season --> show information popup
            }

            bracket = transactionResult.currentSeasonState.bracket;
            rank = transactionResult.currentSeasonState.rank;
            tier = transactionResult.currentSeasonState.tier;
        }

        // Check if its the bracket promotion to bracket 1
        newSeason = (bracket == 1 && transactionResult.previousSeasonState == null);

        //We want to show the popup only if the player has actually won some rewards.
        if (transactionResult.rewards != null && transactionResult.rewards.rewards.Length > 0)
        {
            LeaderboardRewardsViewData viewData = null;

            bool wasMidSeason = false;

            if (pendingAction != null && pendingAction.details != null)
            {
                object isMidSeason = null;
                pendingAction.details.TryGetValue("midSeason", out isMidSeason);
                // Counts as mid-season only when the details entry is a boxed bool that is true; a
                // missing or non-bool value counts as false.
                wasMidSeason = isMidSeason != null && isMidSeason is bool && (bool)isMidSeason;
            }
            viewData = new LeaderboardRewardsViewData(transactionResult.rewards, wasMidSeason);
            viewData.Rank = rank;
            viewData.Bracket = bracket;
            viewData.SeasonId = seasonId;
            viewData.Tier = tier;

            // Points come from the locally known season state and are left unset if that state is
            // null.
            ParsedSeasonState currentSeason = _viewPresenter.LeaderboardsCtrl.UserSeasonState(seasonId);
            if (currentSeason != null)
            {
                viewData.Points = currentSeason.points.stock;
            }

            _popupQueue.AddPopup(new LeaderboardRewardsPopupOperation(viewData));
        }
        else if (bracketChanged)
        {
            _popupQueue.AddPopup(new LeaderboardBracketChangedPopupOperation(NamingConventions.Localization.Bracket(bracket)));
        }
        else if (newSeason) // No rewards in the current season, but new season --> show information popup
        {
            _popupQueue.AddPopup(new LeaderboardBracketChangedPopupOperation(NamingConventions.Localization.Bracket(bracket)));
        }
    }

    /// <summary>
    /// Animation events are switched off on the indicator's first child animator before the
    /// Selected parameter is set. Missing indicators or animators are skipped.
    /// </summary>
    private void SetIndicatorState(GameObject indicator, bool selected)
    {
        if (indicator != null)
        {
            Animator animator = indicator.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.fireEvents = false;
                animator.SetBool("Selected", selected);
            }
        }
    }

    /// <summary>
    /// With animate set, the camera is centered through a coroutine. Otherwise zoom and pan are
    /// applied at once via PanToWorldPos. Unknown shires are ignored.
    /// </summary>
    public void FocusShire(string shireId, float zoomLevel, Vector2 relativeScreenPosition, bool animate = true, float duration = 0.25f)
    {
        if (_shireViews.ContainsKey(shireId))
        {
            Transform shirePosition = _shireViews[shireId].tokenPosition;

            var shirePos = shirePosition.position;
            var shireWorldPosition = new Vector3(shirePos.x, shirePosition.position.y, shirePosition.position.z);

            if (animate)
                GameFlowManager._Instance.RequestCoroutine(
                    CameraUtils.CenterCameraTo(shireWorldPosition, relativeScreenPosition, zoomLevel, animate, duration));
            else
            {
                CameraUtils.SetZoomPosition(zoomLevel);
                CameraUtils.SetPanPosition(CameraUtils.PanToWorldPos(shireWorldPosition, relativeScreenPosition));
            }
        }
    }

    /// <summary>
    /// Always goes through the coroutine, passing animate on. The position is the local position
    /// from CalculateProvincePosition.
    /// </summary>
    public void FocusProvince(string provinceId, float zoomLevel, Vector2 relativeScreenPosition, bool animate = true, float duration = 0.25f)
    {
        Vector3 provincePos = CalculateProvincePosition(provinceId);
        GameFlowManager._Instance.RequestCoroutine(
            CameraUtils.CenterCameraTo(provincePos, relativeScreenPosition, zoomLevel, animate, duration));
    }

    /// <summary>
    /// Static so that code outside the map can record the shire before leaving; PositionCamera uses
    /// it on the next load.
    /// </summary>
    public static void SaveShireAsLastPlayedMission(Shire shire)
    {
        PlayerPrefs.SetString(LAST_PLAYED_MISSION_PLAYER_PREFS, shire._Id);
    }

    /// <summary>
    /// Queues a rewards popup built from fixed values: five entries pointing to the same gold
    /// reward object, plus one reward named by the third medal type.
    /// </summary>
    public void AddFakeLeaderboardPopup()
    {
        DebugLog.Warning("Adding fake leaderboard popup");

        List<ParsedReward> rewards = new List<ParsedReward>();

        ParsedReward bRew = new ParsedReward();
        bRew.type = "resource";
        bRew.amount = 1;
        bRew.category = string.Empty;
        bRew.name = "gold";

        rewards.Add(bRew);
        rewards.Add(bRew);
        rewards.Add(bRew);
        rewards.Add(bRew);
        rewards.Add(bRew);

        ParsedReward gRew = new ParsedReward();
        gRew.type = "resource";
        gRew.amount = 1;
        gRew.category = string.Empty;
        gRew.name = NamingConventions.MetaGameConstants.MedalTypes[2];

        rewards.Add(gRew);

        ParsedRewardToken parsedRewardToken = new ParsedRewardToken();
        parsedRewardToken.rewards = rewards.ToArray();

        var viewData = new LeaderboardRewardsViewData(parsedRewardToken, false);
        viewData.Bracket = 5;
        viewData.Points = 2342;
        viewData.Rank = 3;
        viewData.Tier = 4;
        viewData.SeasonId = "Jupiter 2016";

        // Added leaderboard popup to popup queue.
        _popupQueue.AddPopup(new LeaderboardRewardsPopupOperation(viewData));
    }

    /// <summary>
    /// onTap is a multicast delegate, so several handlers can be attached; OnTap calls them with
    /// the shire id. The shire must be in _shireViews.
    /// </summary>
    public void AddShireTappedAction(string shireId, System.Action<string> action)
    {
        _shireViews[shireId].onTap += action;
    }

    /// <summary>
    /// Removes one matching handler; once none remain, taps on the shire play the empty sound
    /// instead.
    /// </summary>
    public void RemoveShireTappedAction(string shireId, System.Action<string> action)
    {
        _shireViews[shireId].onTap -= action;
    }
}
