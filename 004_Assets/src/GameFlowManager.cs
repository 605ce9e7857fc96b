/*
 * Central Unity component that builds and wires together the game's controllers, then drives
 * switching between game modules, each of which is loaded as its own scene. Start runs Init, which
 * constructs the controllers in dependency order, sets up the UI state machine, popup factory and
 * view presenter, and queues the Meta module. Each Update first runs actions scheduled with
 * ScheduleOnMainThread, then starts LoadModule for whichever module ChangeGameModule queued.
 * Server config and user state reach the controllers through LoadConfig and ReloadUserState.
 * NewBattle builds player, map, battle and context GameObjects that persist across the scene load,
 * queues the Battle module, and cleanUpBattleGameObjects later destroys those objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BattleExtension;
using BattleExtension.Enumerations;
using BattleExtension.Formulas;
using BattleExtension.Logging;
using BattleLogicExtension;
using BattleView;
using BattleView.Configuration;
using BattleView.Loader;
using Cinematics;
using General.CacheConfig;
using HeroUI;
using HeroUI.Download;
using HeroUI.Leaderboard;
using HeroUI.Presenter;
using Hero.Achievements;
using Hero.Controllers;
using Hero.Logging;
using Hero.Models;
using Hero.Network;
using Hero.Network.Identity;
using Hero.Notifications;
using Hero.Security;
using Hero.Tracking;
using Hero.Utils;
using Tutorial;
using UnityEngine;
using Alsanor.DeviceInfo;
using Alsanor.Services.ErrorAnalytics;

/// <summary>
/// Gameflow manager - manages game flow, from start up to various game modules (behaviours)
/// There is only one instance of <see cref="GameFlowManager"/> active at any moment. 
/// It is a static-friendly singleton,
/// meaning it can be created or destroyed at any point, but provides easy access to a singleton object
/// from any place in code (through its' static access methods)
/// </summary>
public class GameFlowManager : MonoBehaviour
{
    #region Netwotk IO
    /// <summary>
    /// Created in Init; other code reaches it through the static _NetworkController,
    /// _NetworkStatusMonitor and _NetworkPopupSender properties, so those are only usable after
    /// Init has run.
    /// </summary>
    public Hero.Network.NetworkController _networkController;
    #endregion

    #region UI Resources

    /// <summary>
    /// Prefab references set on the component. battleResults is handed to the battle end behaviour
    /// and contextBattleHudPrefab is instantiated as the battle HUD, both in
    /// createMetaGameBattleContext.
    /// </summary>
    public HeroUI.Rewards.ABattleResultScreen battleResults;
    public HeroUI.Rewards.BattleResults RewardsPrefab;
    public BattleView.GameflowBattleHud contextBattleHudPrefab;

    private static GameFlowManager _instance;
    /// <summary>
    /// Resolves the singleton lazily. On the first access, or after OnApplicationQuit has cleared
    /// it, the manager is fetched from GameFlowManagerView._Instance and cached, so every static
    /// property below goes through this lookup.
    /// </summary>
    public static GameFlowManager _Instance
    {
        get {
            if (GameFlowManager._instance == null)
            {
                GameFlowManagerView tmp = GameFlowManagerView._Instance;
                GameFlowManager._instance = tmp.GetGameFlowManager();
            }
                
            return GameFlowManager._instance;
        }
    }

    #endregion
    #region Controllers
    private GameLoader _gameLoader;
    private PlayerState _playerState;
    private MetaDataController _metaDataController;
    private BattleConfiguration _battleConfiguration;
    private UnitsDatabase _unitsDatabase;
    private RegimentsController _regimentsController;
    private AbilitiesController _abilitiesController;
    private FeaturesUnlockController _featuresUnlockController;
    private InvasionsController _invasionsController;
    private ItemsController _itemsController;
    private SupplyController _supplyController;
    private ItemFusionController _itemFusionController;
    private GearScoreController _gearScoreController;
    private TimerController _timerController;
    private InputHandler _inputHandler;
    private CinematicController _cinematicsController;
    private ExceptionsHandler _exceptionsHandler;
    private RewardTokenController _rewardTokenController;
    private ScalarTablesController _scalarTablesController;
    private TutorialController _tutorialController;
    private CostCurvesController _costCurveController;
    private InstantCurrencyController _instantCurrencyController;
    private WorldMapController _worldMapController;
    private ProvinceController _provinceController;
    private ViewPresenter _viewPresenter;
    private LoadingScreenController _loadingScreenController;
    private UserEventsController _userEventsController;
    private EventHistoryController _eventHistoryController;
    private ParticleSpawner _particleSpawner;
    /// <summary>
    /// Module state machine: _queuedModule holds GameModule.None while nothing is pending.
    /// ChangeGameModule sets it, and Update or ReloadWorldMap consumes it and resets it to None
    /// after starting LoadModule.
    /// </summary>
    private GameModule _currentModule;
    private GameModule _queuedModule;
    /// <summary>
    /// One executor instance is shared by the reward token, shop and province controllers, which
    /// all receive it in Init.
    /// </summary>
    private IRewardActionExecutor _rewardActionPresenter;
    private TrackingController _trackingController;
    private NotificationsLifeCycleDispatcher _notificationsController;
    private SubscriptionController _subscriptionController;
    private AchievementsController _achievementController;
    private VideoAdsRecoveryService _videoAdsRecoveryService;


    public LeaderboardsController LeaderboardsCtrl { get; private set; }
    public PendingActionsController PendingActionsController { get; private set; }

    public FeatureController FeatureController { get; private set; }

    public MerchantsController MerchantsController { get; private set; }

    public ResourceController ResourceController { get; private set; }

    public ExpeditionsController ExpeditionsController { get; private set; }

    #endregion
    #region Properties
    /// <summary>
    /// Each static accessor forwards to the singleton's field. A setter replaces the field only;
    /// controllers that received the old object through their constructors in Init keep using that
    /// old object.
    /// </summary>
    public static IUIExecutor _UIStateMachine
    {
        get { return _Instance._uiStateMachine; }
    }
    public static GameLoader _GameLoader
    {
        get { return _Instance._gameLoader; }
        set { _Instance._gameLoader = value; }
    }
    public static PlayerState _PlayerState
    {
        get { return _Instance._playerState; }
        set { _Instance._playerState = value; }
    }
    public static BattleConfiguration _BattleConfiguration
    {
        get { return _Instance._battleConfiguration; }
        set { _Instance._battleConfiguration = value; }
    }
    public static UnitsDatabase _UnitsDatabase
    {
        get { return _Instance._unitsDatabase; }
        set { _Instance._unitsDatabase = value; }
    }
    public static RegimentsController _RegimentsController
    {
        get { return _Instance._regimentsController; }
        set { _Instance._regimentsController = value; }
    }
    public static AbilitiesController _AbilitiesController
    {
        get { return _Instance._abilitiesController; }
        set { _Instance._abilitiesController = value; }
    }
    public static FeaturesUnlockController _FeaturesUnlockController
    {
        get { return _Instance._featuresUnlockController; }
        set { _Instance._featuresUnlockController = value; }
    }
    public static InvasionsController _InvasionsController
    {
        get { return _Instance._invasionsController; }
        set { _Instance._invasionsController = value; }
    }
    public static ItemsController _ItemsController
    {
        get { return _Instance._itemsController; }
        set { _Instance._itemsController = value; }
    }
    public static ItemFusionController _ItemFusionController
    {
        get { return _Instance._itemFusionController; }
        set { _Instance._itemFusionController = value; }
    }
    /// <summary>
    /// These read through the network controller, so they fail until Init has assigned
    /// _networkController.
    /// </summary>
    public static NetworkStatusMonitor _NetworkStatusMonitor { get { return _NetworkController.StatusMonitor; } }
    public static NetworkPopupSender _NetworkPopupSender { get { return _NetworkController.PopupSender; } }
    public static GearScoreController _GearScoreController
    {
        get { return _Instance._gearScoreController; }
        set { _Instance._gearScoreController = value; }
    }
    public static SupplyController _SupplyController
    {
        get { return _Instance._supplyController; }
        set { _Instance._supplyController = value; }
    }
    public static TutorialController _TutorialController
    {
        // Only this getter checks the singleton for null and returns null instead of dereferencing
        // it.
        get { return (_Instance != null) ? _Instance._tutorialController : null; }
        set { _Instance._tutorialController = value; }
    }
    public static CinematicController _CinematicController
    {
        get { return _Instance._cinematicsController; }
        set { _Instance._cinematicsController = value; }
    }
    public static TimerController _TimerController
    {
        get { return _Instance._timerController; }
        set { _Instance._timerController = value; }
    }
    public static InputHandler _InputHandler
    {
        get { return _Instance._inputHandler; }
        set { _Instance._inputHandler = value; }
    }
    public static RewardTokenController _RewardTokenController
    {
        get { return _Instance._rewardTokenController; }
        set { _Instance._rewardTokenController = value; }
    }
    public static ScalarTablesController _ScalarTablesController
    {
        get { return _Instance._scalarTablesController; }
        set { _Instance._scalarTablesController = value; }
    }
    
    
    public static UserEventsController _UserEventsController
    {
        get { return _Instance._userEventsController; }
        set { _Instance._userEventsController = value; }
    }
    public static CostCurvesController _CostCurveController
    {
        get { return _Instance._costCurveController; }
        set { _Instance._costCurveController = value; }
    }
    public static InstantCurrencyController _InstantCurrencyController
    {
        get { return _Instance._instantCurrencyController; }
        set { _Instance._instantCurrencyController = value; }
    }
    public ExceptionsHandler _ExceptionsHandler
    {
        get { return _Instance._exceptionsHandler; }
        set { _Instance._exceptionsHandler = value; }
    }
    public static ParticleSpawner _ParticleSpawner
    {
        get { return _Instance._particleSpawner; }
        set { _Instance._particleSpawner = value; }
    }
    public static string _MatchJsonData
    {
        get { return _Instance._matchJsonData; }
        set { _Instance._matchJsonData = value; }
    }
    
    public static MapData _MapData
    {
        get { return _Instance._mapData; }
        set { _Instance._mapData = value; }
    }
    public static APlayableMission _CurrentMission
    {
        get { return _Instance._currentMission; }
        set { _Instance._currentMission = value; }
    }
    public static bool _LocalGame
    {
        get { return _Instance._localGame; }
        set { _Instance._localGame = value; }
    }
    public static bool _ReplayGame
    {
        get { return _Instance._replayGame; }
        set { _Instance._replayGame = value; }
    }
    public static GameModule _CurrentModule
    {
        get { return _Instance._currentModule; }
        set { _Instance._currentModule = value; }
    }
    public static bool _DidLogin
    {
        get { return _Instance._didLogin; }
        set { _Instance._didLogin = value; }
    }
    public static GameConfig _GameConfig
    {
        get { return _Instance._gameConfig; }
        set { _Instance._gameConfig = value; }
    }
    public static ShopController _ShopController
    {
        get { return _Instance._shopController; }
        set { _Instance._shopController = value; }
    }
    public static WorldMapController _WorldMapController
    {
        get { return _Instance._worldMapController; }
        set { _Instance._worldMapController = value; }
    }
    public static ProvinceController _ProvinceController
    {
        get { return _Instance._provinceController; }
        set { _Instance._provinceController = value; }
    }
    public static MetaDataController _MetaDataController
    {
        get { return _Instance._metaDataController; }
    }
    public static TrackingController _TrackingController
    {
        get { return _Instance._trackingController; }
    }
    public static SubscriptionController _SubscriptionController
    {
        get { return _Instance._subscriptionController; }
    }
    public static AchievementsController _AchievementController
    {
        get { return _Instance._achievementController; }
    }
    public static VideoAdsRecoveryService _VideoAdsRecoveryService { get { return _Instance._videoAdsRecoveryService; } }

    public static EventHistoryController _EventHistoryController
    {
        get {
            return _Instance._eventHistoryController;
        }
        set {
            _instance._eventHistoryController = value;
        }
    }
    /// <summary>
    /// _ViewPresenter and _ActionPresenter return the same ViewPresenter object, exposed under two
    /// interfaces.
    /// </summary>
    public static IViewPresenter _ViewPresenter { get { return _Instance._viewPresenter; } }
    public static IActionPresenter _ActionPresenter { get { return _Instance._viewPresenter; } }
    public static Hero.Network.NetworkController _NetworkController { get { return _Instance._networkController; } }
    public Hero.Network.Identity.HeroIdentityIntegration HeroIdentity { get; private set; }

    public HeroUI.HeroUIView HeroViewDelegate { get; set; }

    /// <summary>
    /// Created on first access and never replaced. Every controller built in Init therefore shares
    /// one GameModel, and ReloadWorldMap clears it in place, so references the controllers hold
    /// stay valid.
    /// </summary>
    public GameModel GameModel
    {
        get {
            if (_gameModel == null)
            {
                _gameModel = new GameModel();
            }
            return _gameModel;
        }
    }

    public ItemUpgradesController ItemUpgradesController { get; private set; }

    public RegimentUpgradesController RegimentUpgradesController { get; private set; }

    public ConsumablesController ConsumablesController { get; private set; }

    public PVSEController PVSEController { get; private set; }

    public BossesController BossesController { get; private set; }

    public HeroUI.NotPoolingUiInstantiator _UIFactory { get; private set; }
    public HeroUI.PopupFactory _PopupFactory { get; private set; }

    #endregion

    #region Crappia:Song de Cheat
    private string _matchJsonData;
    private MapData _mapData;
    private bool _localGame;
    private bool _replayGame;
    private APlayableMission _currentMission;
    private bool _didLogin;
    private GameConfig _gameConfig;
    private ShopController _shopController;
    public string lastAnswer = string.Empty;
    public string previousAnswer = string.Empty;
    public string matchString = string.Empty;

    #endregion

    #region HeroUI
    /// <summary>
    /// Set elsewhere before the app goes to the background. OnApplicationPause checks and clears
    /// each flag after the user state reload that follows a resume, and then rebuilds the world
    /// map.
    /// </summary>
    public bool DidOpenCheatPage;
    public bool DidOpenForumPage;
    /// <summary>
    /// Starts as a no-op so OnDestroy can invoke it without any setup. It runs once there and is
    /// then nulled.
    /// </summary>
    private Action  _cleanServerCommandCallbacks = () => {};
    private GameModel _gameModel;

    /// <summary>
    /// Maps each loadable module to its scene name. It is filled only by LoadScenesForModules, and
    /// a module without an entry makes LoadModule throw on lookup.
    /// </summary>
    private Dictionary<GameModule, string> _scenesForModules;
    public LoadingScreenPanel _loadingScreenPrototype;
    /// <summary>
    /// Static, so queued actions are shared across manager instances and are kept even if the
    /// manager is destroyed. It is drained by Update.
    /// </summary>
    private static List<System.Action> _actionsToExecute;
    private LoadingScreenPanel _loadingScreen;
    private IUIExecutor _uiStateMachine;
    private UIStateHandlerFactory _uiStateFactory;
    public Commands.CommandsFactory Commands;
    #endregion

    #region Objects in scene
    private GameObject _playerGo;
    private GameObject _enemyGo;
    private GameObject _metaGameContextGo;
    private GameObject _battleConfigGo;
    private GameObject _endBehaviourGo;
    private GameObject _mapConfigurationGo;
    private GameObject _unityXpFormula;
    private GameObject _metaGameUnitCollectionGO;
    private GameflowBattleHud _contextBattleHud;
    #endregion

    #region Mission loading
    /// <summary>
    /// Guards NewBattleEnumerator against starting a second mission load. It is set before
    /// OnPlayerStateForMissionLoad starts and cleared in its config callback or by ReloadWorldMap.
    /// </summary>
    private bool _loadingMission = false;
    /// <summary>
    /// Copied from NewBattle; when true, OnPlayerStateForMissionLoad switches the human player's
    /// placement from Manual to NoSetup.
    /// </summary>
    private bool _startImmediatly;
    #endregion

    static GameFlowManager() { }

    /// <summary>
    /// Executes given code on the next Unity Update.
    /// Useful for delaying calls that are not needed to run during delegate callbacks (OnFinished, DoneLoading, etc.)
    /// </summary>
    /// <param name="action">Action to execute</param>
    public static void ScheduleOnMainThread(Action action)
    {
        // The list is created on demand. Actions added here run in order on the next Update of the
        // manager, not immediately.
        if (_actionsToExecute == null)
        {
            _actionsToExecute = new List<Action>();
        }
        _actionsToExecute.Add(action);
    }

    #region Unity Lifecycle Methods

    /// <summary>
    /// Start this instance.
    /// </summary>
    public void Start()
	{
        // The frame rate is capped at 30 before anything else runs. The remote logger verbosity
        // comes from the remoteVerbosity PlayerPref and stays 0 when that key is absent.
        Application.targetFrameRate = 30;
        int verbosity                = 0;
        if (PlayerPrefs.HasKey("remoteVerbosity"))
        {
            verbosity = PlayerPrefs.GetInt("remoteVerbosity");
        }
        RemoteLogger.SetVerbosity(verbosity);

        DebugLog.Info("Gameflow Start");

        // Init runs from Start, which follows Awake, so any backend override read in Awake is
        // already in place.
        Init();
    }

    private static string SomeLowSecurityPassword() { return "lepasswd"; }
    /// <summary>
    /// Reads an encrypted endpoint from a backend_override file in the persistent data folder,
    /// decrypts it with DESEncryption using the key from SomeLowSecurityPassword, and writes it to
    /// MetaData.ApiEndpoint. If the file is missing or decryption leaves the output null, the
    /// endpoint is untouched, and any exception is swallowed.
    /// </summary>
    private static void checkTargetHostOverride()
	{
        try
        {
            string filePath         = Application.persistentDataPath + "/backend_override";
            if(File.Exists(filePath))
		    {
                string encrypted        = File.ReadAllText(filePath);
                DESEncryption decryptor = new DESEncryption();
                string unencryted       = null;
                // The result of TryDecrypt is ignored; only the out value being non-null decides
                // whether the override is applied.
                decryptor.TryDecrypt(encrypted, SomeLowSecurityPassword(), out unencryted);
                if(unencryted != null)
                {
                    DebugLog.Warning("Override backend to: {0}", unencryted);
                    MetaData.ApiEndpoint = unencryted;
                }
		    }
        }
        catch(Exception) { }
    }

    void Awake()
    {
        // Runs before Start, so the endpoint override is applied before Init creates the network
        // controller.
        checkTargetHostOverride();
    }
    
    private void OnDestroy()
    {
        DebugLog.Info("Gameflow Destroyed");
        // Tears down in place: controllers that expose Destroy are destroyed before their field is
        // nulled, and the rest are simply nulled. Each null check lets this run safely even if
        // Init failed partway through.
        PopupSpawner.Clear();
        _playerState = null;
        _battleConfiguration = null;
        if (_unitsDatabase != null)
        {
            _unitsDatabase.ClearDatabase();
        }
        _unitsDatabase = null;
        if (_shopController != null) _shopController.Destroy();
        _shopController = null;
        if (_userEventsController != null)
        {
            _userEventsController.Destroy();
        }
        _userEventsController = null;
        if (_eventHistoryController != null)
            _eventHistoryController.Destroy();
        _eventHistoryController = null;
        if (_abilitiesController != null) _abilitiesController.Destroy();
        _abilitiesController = null;
        if (_featuresUnlockController != null) _featuresUnlockController.Destroy();
        _featuresUnlockController = null;
        if (_tutorialController != null) _tutorialController.Destroy();
        _tutorialController = null;
        _cinematicsController = null;
        _worldMapController = null;
        _supplyController = null;
        _timerController = null;
        _inputHandler = null;
        _exceptionsHandler = null;

        if (_rewardTokenController != null) _rewardTokenController.Destroy();
        _rewardTokenController = null;
        _scalarTablesController = null;
        _mapData = null;
        if (_gameLoader != null)
        {
            _gameLoader.Destroy();
        }
        _gameLoader = null;
        _scenesForModules = null;
        _gameConfig = null;
        if ((_invasionsController) != null)
        {
            _invasionsController.Destroy();
        }
        _invasionsController = null;
        if (_particleSpawner != null) _particleSpawner.Destroy();
        _particleSpawner = null;
        if (_costCurveController != null) _costCurveController.Destroy();
        _costCurveController = null;
        if (_instantCurrencyController != null) _instantCurrencyController.Destroy();
        _instantCurrencyController = null;
        if (_provinceController != null) _provinceController.Destroy();
        _provinceController = null;
        if (_itemsController != null) _itemsController.Destroy();
        _itemsController = null;
        if (_gearScoreController != null) _gearScoreController.Destroy();
        _gearScoreController = null;
        if (_metaDataController != null) _metaDataController.Destroy();
        _metaDataController = null;
        if (_loadingScreenController != null) _loadingScreenController.Destroy();
        _loadingScreenController = null;
        if (_trackingController != null) 
        {
            _trackingController.Destroy();
        }
        _trackingController = null;
        if (_itemFusionController != null)
        {
            _itemFusionController.Destroy();
        }
        _itemFusionController = null;
        // Runs whatever cleanup was placed in the callback field, then nulls it so it cannot run
        // twice.
        if (_cleanServerCommandCallbacks != null)
        {
            _cleanServerCommandCallbacks();
        }
        _cleanServerCommandCallbacks = null;
        if(_subscriptionController != null)
        {
            _subscriptionController.Destroy();
        }
        _subscriptionController = null;
        _achievementController = null;
        _videoAdsRecoveryService = null;
        LocalizationManager.ClearLocalizationFile();
        // Flushes PlayerPrefs to disk so values set during the session, such as the device id, are
        // kept.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A lighter reset than OnDestroy: it calls Cleanup on three controllers but keeps every
    /// reference, so the manager stays usable afterwards.
    /// </summary>
    public void Cleanup()
    {
        if (_particleSpawner != null)
        {
            _particleSpawner.Cleanup();
        }

        if (_rewardTokenController != null)
        {
            _rewardTokenController.Cleanup();
        }

        if(_subscriptionController != null)
        {
            _subscriptionController.Cleanup();
        }
    }


    private void InitErrorAnalytics()
    {
        // The user id stays empty when no identity has been stored yet, and the device id comes
        // from GetDeviceId, so the error reports are tagged even before login.
        string userId = string.Empty;
        if (IdentityPreferences.HasIdentity("userId", false))
        {   
            userId = IdentityPreferences.GetIdentity("userId");
        }
        ErrorAnalytics.UpdateSbsInfo(GetDeviceId(), userId);
        ErrorAnalytics.UpdateCustomUserId(userId);
        ErrorAnalytics.Init(MetaData.sbsGameId, 50, false);
        DebugLog.AddBreadcrumb("Start on " + Application.platform);
    }

    public void InitBundledLocalization(bool forceReload = false)
    {
        try {
            // Keeps the localization text in a cached config named localization_file. A bundled
            // file is copied into it only when the cache is missing or forceReload is true, and
            // the cache is then always processed.
            CachedConfig localizationFileCache = new CachedConfig ("localization_file");
            if (!localizationFileCache.Exists() || forceReload) {
                string locale = null;
                Locale deviceLocale = LocaleHelper.GetLocale ();
                // The backend's matched locale is preferred, but only when both the session and
                // the user are initialized. At first start, during Init, this is normally not the
                // case, so the device locale is used.
                if (GameModel.IsSessionInitialized && GameModel.User.IsInitialized)
                {
                    locale = GameModel.User.ParsedUserSession.user.settings.matchedLocale;
                    DebugLog.Info ("Backend saiz locale iz {0}", locale);
                }

                if (string.IsNullOrEmpty(locale))
                {
                    // Fallback example: the backend gives nothing and the device language code is
                    // "EN", so the lookup path is built for "en".
                    locale = deviceLocale.LanguageCode.ToLower();
                    DebugLog.Info("Backend saiz nuffin. Trying our luck with system locale: {0}", locale);
                }

                TextAsset localizationFile = Resources.Load<TextAsset> (NamingConventions.Paths.BundledLocalization (locale));

                if (localizationFile != null) {
                    DebugLog.Info ("Loaded bundled localization file {0}", NamingConventions.Paths.BundledLocalization (locale));
                    localizationFileCache.Save (localizationFile.text);
                } else {
                    Alsanor.Services.ErrorAnalytics.Log.Warning("Couldn't find bundled localization file at " + NamingConventions.Paths.BundledLocalization(locale));
                    DebugLog.Info ("WTF no bundled localization file {0}", NamingConventions.Paths.BundledLocalization (locale));
                    // A second attempt uses the path built from a null locale. If that file is
                    // also missing, nothing is saved and the cache Load below runs on a possibly
                    // empty cache, with any exception caught at the bottom.
                    localizationFile = Resources.Load<TextAsset> (NamingConventions.Paths.BundledLocalization (null));
                    if (localizationFile != null) {
                        localizationFileCache.Save (localizationFile.text);
                    } else {
                        Alsanor.Services.ErrorAnalytics.Log.Warning("Couldn't find bundled localization file at " + NamingConventions.Paths.BundledLocalization (null));
                        DebugLog.Info ("WTF no bundled localization file {0}", NamingConventions.Paths.BundledLocalization (null));
                    }
                }
            }
            LocalizationManager.ProcessLanguageData (localizationFileCache.Load ());
            // The MD5 of the cached text is recorded so other code can compare the loaded
            // localization with another version.
            LocalizationManager.LoadedLocalizationHash = localizationFileCache.Md5 ();

        } catch (Exception e) {
            // Failures are logged silently and never propagate, so startup continues without
            // localization data.
            DebugLog.SilentError("Error loading bundled localization file: {0}", e);
        }
    }

    /// <summary>
    /// Builds everything in dependency order. Constructors take already-created controllers, so
    /// moving a line above one of its arguments' creation would pass null. Init-style methods that
    /// need the view presenter or popup factory run after those are built.
    /// </summary>
    private void Init()
    {
        InitErrorAnalytics();
        InitBundledLocalization(false);
        Server server = Server.Instance;

        MathUtils._ScreenHeight = Screen.height;
        MathUtils._ScreenWidth = Screen.width;
        
        // The current and queued modules both start at None, so the ChangeGameModule(Meta) call at
        // the end of Init queues a real change.
        _currentModule = _queuedModule = GameModule.None;

        // Created first so the exception handler is in place before any other controller is
        // constructed.
        _exceptionsHandler = new ExceptionsHandler();
        _exceptionsHandler.Init();
        // load the backbone of the controllers (hero data)

        _networkController = new Hero.Network.NetworkController();
        _networkController.Init(server);

        _rewardActionPresenter = new RewardActionExecutor();
        _unitsDatabase = new UnitsDatabase();
        _invasionsController = new InvasionsController();
        _regimentsController = new RegimentsController();
        _instantCurrencyController = new InstantCurrencyController();
        // Instant currency must exist before supply, scalar tables before gear score, and gear
        // score plus regiments before items, because each is passed into the next constructor.
        _supplyController = new SupplyController(_instantCurrencyController, GameModel);
        _rewardTokenController = new RewardTokenController(_rewardActionPresenter);
        _scalarTablesController = new ScalarTablesController();
        _costCurveController = new CostCurvesController();
        _abilitiesController = new AbilitiesController();
        _featuresUnlockController = new FeaturesUnlockController(GameModel.User);

        _particleSpawner = new ParticleSpawner();

        _gearScoreController = new GearScoreController(_scalarTablesController);
        _itemsController = new ItemsController(_gearScoreController, _regimentsController, server, GameModel);
        _itemFusionController = new ItemFusionController();

        _tutorialController = new TutorialController(GameModel);
        _cinematicsController = new CinematicController();

        _metaDataController = new MetaDataController();
        _userEventsController = new UserEventsController();
        _eventHistoryController = new EventHistoryController();

        _worldMapController = new WorldMapController();

        _gameConfig = new GameConfig();
        _loadingScreenController = new LoadingScreenController(_featuresUnlockController);
        _trackingController = new TrackingController(_regimentsController, _metaDataController, _supplyController, _worldMapController, GameModel);
        _shopController = new ShopController(_supplyController, _featuresUnlockController, _rewardActionPresenter, server, GameModel);

        _subscriptionController = new SubscriptionController();
        _achievementController = new AchievementsController();

        // Init Dictionary for target game scene file enames to game modules
        _scenesForModules = new Dictionary<GameModule, string>();
        LoadScenesForModules();

        // Timer and input handling live on their own GameObjects marked DontDestroyOnLoad, so they
        // survive the scene loads done by LoadModule.
        _timerController = new GameObject("TimerController", typeof(TimerController)).GetComponent<TimerController>();
        DontDestroyOnLoad(_timerController);

        _inputHandler = new GameObject("InputHandler", typeof(InputHandler)).GetComponent<InputHandler>();
        DontDestroyOnLoad(_inputHandler);

        // Expects a NotificationsLifeCycleDispatcher to already exist in a loaded scene; the
        // result is used without a null check.
        _notificationsController = FindObjectOfType<NotificationsLifeCycleDispatcher>();
        _notificationsController.Init(GameModel, _trackingController);

        _provinceController = new ProvinceController(_supplyController, _timerController, _instantCurrencyController, server, 
                                                    _invasionsController, _worldMapController, _rewardActionPresenter, GameModel);
        
        _viewPresenter = new ViewPresenter();
        MerchantsController = new MerchantsController(GameModel, _featuresUnlockController, _timerController);
        FeatureController = new FeatureController(GameModel.User);

        PVSEController = new PVSEController(GameModel, _timerController, _networkController, FeatureController);
        BossesController = new BossesController(GameModel, _timerController);
        ResourceController = new ResourceController(GameModel, _supplyController, _instantCurrencyController);
        PendingActionsController = new PendingActionsController(GameModel.User);
        LeaderboardsCtrl = new LeaderboardsController(GameModel, _networkController, _timerController, ResourceController, PendingActionsController);
        ConsumablesController = new ConsumablesController(GameModel.User, GameModel.Config, GameModel, _networkController, _trackingController);
        ExpeditionsController = new ExpeditionsController(GameModel, _timerController, _viewPresenter, _costCurveController);
        // The view presenter is passed twice, once for each of the two presenter interfaces it
        // implements.
        this.Commands = new Commands.CommandsFactory(GameModel, _viewPresenter, _viewPresenter);

        _uiStateFactory = new UIStateHandlerFactory();
        HeroViewDelegate = new HeroUIView(_uiStateFactory, ScreenServices.Instance);
        // The UI state machine starts in State.Init, which is also the state LoadModule resets it
        // to before each module load.
        _uiStateMachine = new HeroFSM(HeroViewDelegate, HeroUI.State.Init, ScreenServices.Instance);
        _PopupFactory = new PopupFactory();
        _videoAdsRecoveryService = new VideoAdsRecoveryService();
        RegimentUpgradesController = new RegimentUpgradesController(GameModel, ResourceController, _timerController, _regimentsController);
        // Runs only after every controller it receives has been constructed. PVSE, leaderboards,
        // merchants, bosses and the others above must therefore stay ahead of this call.
        _viewPresenter.Init(_regimentsController, _itemsController, _abilitiesController, 
                                _supplyController, _itemFusionController, _eventHistoryController,
                                _provinceController, _shopController, _timerController, _networkController,
                                _featuresUnlockController, _worldMapController, _costCurveController, _metaDataController,
                                _gameConfig, _invasionsController, _cinematicsController, _trackingController, PVSEController,
                                FeatureController, LeaderboardsCtrl, MerchantsController, ResourceDownload.GetInstance(),
                                ResourceController, BossesController, GameModel, ConsumablesController, _uiStateMachine,
                                _PopupFactory, PendingActionsController, ExpeditionsController, RegimentUpgradesController,
                                _subscriptionController);

        ExpeditionsController.Init();
        // Needs the NetworkStatus view that the presenter exposes after Init, so it must follow
        // _viewPresenter.Init.
        _networkController.InitPopupSender(_viewPresenter.NetworkStatus);

        _UIFactory = new NotPoolingUiInstantiator(null);
        HeroIdentity = new HeroIdentityIntegration();
        // The UI instantiator and identity integration are created just above because the popup
        // factory needs both. The invasions, shop, subscription and UI state factory inits below
        // in turn need the popup factory.
        _PopupFactory.Init(_viewPresenter, _uiStateMachine, _viewPresenter,
                           _UIFactory, HeroIdentity, ScreenServices.Instance);

        _invasionsController.Init(_PopupFactory, GameModel);
        _shopController.Init(_PopupFactory, _viewPresenter); // subscriptionscontroller init dependency => after _popupfactory
        _subscriptionController.InitDependencies(GameModel, _viewPresenter, _shopController, _tutorialController,
                                                 _networkController, PendingActionsController, _featuresUnlockController,
                                                 _timerController);

        _uiStateFactory.Init(_uiStateMachine, _viewPresenter, _viewPresenter, _PopupFactory, _UIFactory,
                            ResourceController, _timerController, ScreenServices.Instance);

        ItemUpgradesController = new ItemUpgradesController(GameModel.User, GameModel.Config, _timerController);

        PushNotificationManager.RegisterGCMEvents();
        ScreenServices.Instance.InitializeScreenServices(_uiStateMachine, _viewPresenter, _viewPresenter,
                                                         _timerController, _PopupFactory, _UIFactory, _trackingController, server,
                                                         _uiStateFactory);

        // The asset bundle settings are bound to the shared user model.
        AssetBundleSettings.SetInstance(new AssetBundleSettingsImpl(GameModel.User));

        // Move to Meta screen
        ChangeGameModule(GameModule.Meta);
    }
    

    #region Game Modules

    /// <summary>
    /// Advances game state.
    /// To keep consistency with original GameFlowManager component, 
    /// this is triggered from Update method.
    /// Can be used to manage high-level statemachines.
    /// </summary>
    void Update()
    {
        // The pending list is copied and cleared before running, so an action that schedules
        // another does not change the list being iterated. Actions added this way run on the
        // following Update.
        if (_actionsToExecute != null && _actionsToExecute.Count > 0)
        {
            var copy = new List<System.Action>(_actionsToExecute);
            _actionsToExecute.Clear();
            foreach (Action action in copy)
            {
                action();
            }
        }

        // Any queued module is loaded, even one equal to the current module; the existing game
        // loader is destroyed only when the module actually changes. The queue is reset in the
        // same frame, so each request starts LoadModule once.
        if (_queuedModule != GameModule.None)
        {
            if (_currentModule != _queuedModule)
            {
                if (_gameLoader != null)
                {
                    _gameLoader.Destroy();
                }
            }
            this.StartCoroutine(LoadModule(_queuedModule));
            _queuedModule = GameModule.None;
        }
    }

    /// <summary>
    /// Used to reload whole world map UI (maybe in future only some functions of UI, there is room for optimization here)
    /// </summary>
    public void ReloadWorldMap()
    {
        // Rebuilds the UI stack and reloads the world map scene right away instead of waiting for
        // Update. It also clears _loadingMission so a mission load that was interrupted no longer
        // blocks NewBattle.
        Server server = Server.Instance;

        _loadingMission = false;
        // The module is set as queued only to pass it to LoadModule below; the queue is reset in
        // this same call, so Update does not load it a second time.
        _queuedModule = GameModule.WorldMap;

        if (_gameLoader != null)
        {
            _gameLoader.Destroy();
            _gameLoader = null;
        }

        // Reset models
        GameModel.Clear();
        // New state factory, view, state machine, UI instantiator and popup factory replace the
        // old ones. The invasions controller, screen services and view presenter are re-pointed at
        // them so no one keeps the old state machine.
        _uiStateFactory = new UIStateHandlerFactory();
        HeroViewDelegate = new HeroUIView(_uiStateFactory, ScreenServices.Instance);
        _uiStateMachine = new HeroFSM(HeroViewDelegate, HeroUI.State.Init, ScreenServices.Instance);

        _UIFactory = new NotPoolingUiInstantiator(null);
        _PopupFactory = new PopupFactory();
        _PopupFactory.Init(_viewPresenter, _uiStateMachine, _viewPresenter,
                           _UIFactory, HeroIdentity, ScreenServices.Instance);
        _invasionsController.Init(_PopupFactory, GameModel);
        _uiStateFactory.Init(_uiStateMachine, _viewPresenter, _viewPresenter, _PopupFactory, _UIFactory,
                            ResourceController, _timerController, ScreenServices.Instance);
        // The network controller is unauthorized after the model is cleared, so the next requests
        // have to authorize again.
        _networkController.UnAuthorize();

        ScreenServices.Instance.InitializeScreenServices(_uiStateMachine, _viewPresenter, _viewPresenter,
                                                         _timerController, _PopupFactory, _UIFactory, _trackingController, server,
                                                         _uiStateFactory);

        _viewPresenter.InjectStateMachine(_uiStateMachine);

        this.StartCoroutine(LoadModule(_queuedModule));
        _queuedModule = GameModule.None;
    }
    #region load config !!update also after load user state!!
    /// <summary>
    /// Feeds the parsed server config into the controllers. Order matters: cost curves load before
    /// the instant currency controller reads them, and item rarities, game config and scalar tables
    /// load before the controllers that are initialized with them below.
    /// </summary>
    public void LoadConfig(ParsedConfigFile configFile)
    {
        Server server = Server.Instance;

        _supplyController.LoadHCTypeFromConfig(configFile.gameconfig.hardCurrencyResource);
        _costCurveController.LoadCostCurvesFromConfig(configFile.cost_curves);

        // The instant currency controller receives the cost curve controller plus the curve ids
        // for province unlocks, regiment upgrades, item upgrades, regiment recovery and the
        // generic instant finish and instant buy cases.
        _instantCurrencyController.LoadFromConfig(
            _costCurveController,
            configFile.gameconfig.mapConfig.provinceUnlockInstantFinishCostCurveId,
            configFile.gameconfig.regimentUpgrades.instantFinishCostCurveId,
            configFile.conversionRates.itemUpgrade.instantFinishCostCurveId,
            configFile.conversionRates.regimentRecovery.instantFinishCostCurveId,
            configFile.conversionRates.instantFinish.costCurve,
            configFile.conversionRates.instantBuy.costCurves
        );


        // The regiments controller needs RegimentUpgradesController, which Init creates, so
        // LoadConfig must not run before Init.
        _regimentsController.Init(RegimentUpgradesController, _timerController, _instantCurrencyController, _supplyController, configFile.conversionRates.regimentRecovery, configFile.conversionRates.regimentXp, server, GameModel);
        _regimentsController.LoadRegimentTemplates(configFile.regiment_templates);
        _regimentsController.LoadRegiments(configFile.regiments);
        _scalarTablesController.LoadScalarTablesFromConfig(configFile.scalarTables);
        // Abilities and items are cleared before loading, so calling LoadConfig again replaces the
        // data instead of adding to it.
        _abilitiesController.Clear();
        _abilitiesController.LoadAbilities(configFile.abilities);

        _itemsController.Clear();
        _itemsController.LoadItemConfigs(configFile.items);
        _itemsController.LoadRegimentItemsFromConfig(configFile.regimentItems);
        _itemsController.LoadRarityLevelRestrictionsFromConfig(configFile.gameconfig.itemConfig.rarities);

        _gameConfig.LoadFromConfig(configFile.gameconfig);
        _worldMapController.Init(_gameConfig._BattleConfig._TypesConfig, _regimentsController, _itemsController, _invasionsController,
                                 configFile.shires, configFile.poi);
        _shopController.LoadShopFromConfig(configFile.shop);
        _unitsDatabase.LoadUnitsFromConfig(configFile.units_database);
        _provinceController.LoadProvincesFromConfig(configFile.provinces);

        _tutorialController.AddTutorials(TutorialConfiguration.GetTutorials(configFile.tutorials));
        _gameConfig.LoadBattleConfig(configFile.battleconfig);

        // These conversion rates are built once and shared by the item fusion and gear score
        // controllers.
        var itemRates = new ItemUpgradeConversionRates(configFile.conversionRates.itemUpgrade);
        _loadingScreenController.LoadConfig(_gameConfig._LoadingScreens);

        _itemFusionController.Init(_scalarTablesController, itemRates, _itemsController, _timerController, _supplyController, _instantCurrencyController, server, GameModel);
        _itemFusionController.LoadRaritiesFromConfig(configFile.gameconfig.itemConfig.rarities);

        _gearScoreController.Init(itemRates); 

        LeaderboardsCtrl.SetConfig(configFile.leaderboard);
        FeatureController.LoadGlobalUnlocks(configFile.gameconfig.globalUnlocks);

        // Only the keys of the locale-to-hash map are used, as the list of known language codes.
        LocalizationManager.LoadLanguageCodes(new List<string>(configFile.gameconfig.i18n.locale2pinnedTranslationHash.Keys));
    }
    #endregion
    #region load user state
    public void ReloadUserState()
    {
        // Reads everything from the session already stored in GameModel, so the session must be
        // loaded before this is called.
        ParsedUserState userState = GameModel.User.ParsedUserSession.user;

        // User events are optional in the state and are only loaded when present.
        if (userState.events != null)
        {
            _userEventsController.LoadFromConfig(userState.events);
        }

        // Item configs are reloaded from GameModel.Config before the item states, because the
        // states refer to those configs.
        _itemsController.LoadItemConfigs(GameModel.Config.ConfigFile.items);
        _itemsController.LoadItemsFromUserState(userState.itemStates, userState.transientState.lockedRegimentItems);
        // Regiments are cleared first so the player's and the locked regiments replace the earlier
        // lists instead of adding to them.
        _regimentsController.Clear();
        _regimentsController.LoadPlayerRegiments(userState.regiments, true);
        _regimentsController.LoadLockedRegiments(userState.transientState.lockedRegiments);

        
        _supplyController.LoadSuppliesFromUserState(userState.resources);
        _invasionsController.LoadInvasions(userState.invasions);
        _invasionsController.SetPlayerNameFromBackend(userState.player.name);

        _worldMapController.LoadFromUserState(userState.world, userState.transientState.bosses);
        _provinceController.LoadFromUserState(userState.world);
        _tutorialController.LoadFromUserState(userState.tutorialStates);
        _metaDataController.LoadFromUserState(userState.metaData);
        _shopController.LoadShopDetailsFromState(userState.transientState.shopItemDetails);

        _eventHistoryController.LoadFromUserState(userState.eventHistory);

        // Player unlocks are combined with the config's global unlock list.
        LoadUnlocksFromUserState(userState.unlocks, GameModel.Config.ConfigFile.gameconfig.globalUnlocks);

        HeroHelpshift.InitHelpshift();
        // Item fusion and province unlock queues that were running on the server continue from the
        // stored queue state.
        _itemFusionController.ContinueItemFusingFromUserState(userState.queues.itemStates);
        _provinceController.ContinueProvinceUnlockFromUserState(userState.queues.provinces);

        _trackingController.Start();
        // Re-enables the timer controller, which LoadModule deactivates when entering a battle.
        _timerController.gameObject.SetActive(true);
        if(ExpeditionsController != null)
        {
            ExpeditionsController.OnModelReloaded(GameModel.User);
        }

        _subscriptionController.Init();
        _achievementController.Init(GameModel.Config.ConfigFile.gameconfig.achievements, GameModel.User);
        // The video ad service starts with an empty list and is then handed to the recovery
        // service, whose refresh is run immediately with true.
        VideoAdsService.Instance.Init(new List<string>(), GameModel.User, GameModel.Config.ConfigFile.gameconfig.videoAd, _timerController, _networkController, _featuresUnlockController);
        _videoAdsRecoveryService.Init(VideoAdsService.Instance, _viewPresenter, _ActionPresenter);
        _videoAdsRecoveryService.RefreshVideoAdStateAndQueryRewardCurrencies(true);
    }

    void LoadUnlocksFromUserState(ParsedUnlocks unlocks, string[] globalUnlocks)
    {
        // Goes through the static accessor, so it updates the singleton's unlock controller.
        _FeaturesUnlockController.LoadUnlocks(unlocks, globalUnlocks);
    }

    #endregion

    public void ChangeGameModule(GameModule module)
    {
        // Compared with the current module, not the queued one. Calling this twice in one frame
        // queues the last module given, and asking for the module already running does nothing.
        if (_currentModule != module)
        {
            _queuedModule = module;
            // The tutorial is told about the change as soon as it is queued, before the scene
            // loads.
            _TutorialController.HandleTutorialGameAction(TutorialGameAction.ChangedModule, module.ToString());
        }
    }

    private void LoadScenesForModules()
    {
        // Dictionary.Add throws on a duplicate key, so this may only run once per dictionary; Init
        // calls it once on a new one. GameModule.None has no entry.
        _scenesForModules.Add(GameModule.Meta, "MetaGameInitialization");
        _scenesForModules.Add(GameModule.Core, "CoreGameInitialization");
        _scenesForModules.Add(GameModule.WorldMap, "WorldMapInitialization");
        _scenesForModules.Add(GameModule.Battle, "Battle");
        _scenesForModules.Add(GameModule.ForceUpdate, "ForceUpdate");
        _scenesForModules.Add(GameModule.ForceAssetBundleDownload, "ForceAssetBundleDownload");
    }

    IEnumerator LoadModule(GameModule module)
    {
        // Throws KeyNotFoundException for a module missing from _scenesForModules.
        string scene = _scenesForModules[module];

        // Resets the UI state machine and cleans up the state handlers before the new scene loads.
        _uiStateMachine.ResetToInit();
        _uiStateFactory.Cleanup();
        // The previous game loader is unloaded for every target except Meta.
        if ((module != GameModule.Meta) && (_gameLoader != null))
        {
            _gameLoader.Unload();
        }

        // Set before the scene loads, so code running during the load already sees the new module.
        _currentModule = module;
        if (scene != string.Empty)
        {
            bool isNewBattle = _currentModule == GameModule.Battle;
            if (isNewBattle)
            {
                // Entering a battle pauses leaderboard scheduling, deactivates the timer
                // controller until ReloadUserState turns it on again, and removes the
                // FingerGestures component from this object.
                FingerGestures gesture = this.gameObject.GetComponent<FingerGestures>();

                if (LeaderboardsCtrl != null)
                    LeaderboardsCtrl.UnScheduleEvents();

                _timerController.gameObject.SetActive(false);
                Destroy(gesture);
            }

            // Battle and Core show no loading screen here; for a battle, NewBattleEnumerator has
            // already shown it.
            if (_currentModule != GameModule.Battle && _currentModule != GameModule.Core)
            {
                yield return StartCoroutine(ShowLoadingScreen(module));
            }

            DebugLog.AddBreadcrumb("LoadModule: " + scene);

            yield return ResourcesManager.Instance.LoadLevelAsync(scene);

            // Polls every frame until the resource manager reports that no level load is left in
            // progress.
            while (ResourcesManager.Instance.IsLoadingLevel())
            {
                yield return null;
            }

            // Destroy popups that are not needed anymore
            PopupSpawner.Clear();
            // and force release of assets references
            Resources.UnloadUnusedAssets();
            // Popups from the old scene are cleared first, then unused assets are unloaded and a
            // full garbage collection is forced, so memory is freed before the new module runs.
            System.GC.Collect();

            // Both loaders are looked up in the newly loaded scene. When a BattleLoader is
            // present, the coroutine waits until it reports FinishedLoading before going on.
            GameLoader loader = GameObject.FindObjectOfType<GameLoader>();

            BattleLoader battleLoader = GameObject.FindObjectOfType<BattleLoader>();
            if(battleLoader != null)
            {
                while(!battleLoader.FinishedLoading)
                    yield return null;
            }


            if (loader != null)    
            {
                if (_currentModule != GameModule.Meta)
                {
                    // For non-Meta modules with a GameLoader, hiding the loading screen, the
                    // tutorial check and battle object cleanup are deferred until the loader
                    // finishes; for Meta, none of these callbacks are registered here.
                    loader.RegisterOnFinishedLoading(HideLoadingScreen);
                    loader.RegisterOnFinishedLoading(() => _tutorialController.TryStartingTutorial(TutorialEntryPoint.ChangedModule, _currentModule.ToString()));
                    loader.RegisterOnFinishedLoading(()=> {
                        cleanUpBattleGameObjects();
                    });
                    
                }
            }
            else
            {
                // Without a GameLoader, the loading screen is hidden at once and a battle start is
                // tracked, which needs _CurrentMission to be set.
                HideLoadingScreen();
                _trackingController.NotifyBattleStarted(_CurrentMission._MissionId, _CurrentMission._BattleUUID);
                _tutorialController.TryStartingTutorial(TutorialEntryPoint.ChangedModule, _currentModule.ToString());
            }
        }
    }

    /// <summary>
    /// Builds the enemy configuration on a new persistent GameObject. Shire types whose loading
    /// type is UserStateInvasion get an invasion config filled from the user state and the
    /// mission's user and army ids. Any other type gets a shire config that uses the shire id as
    /// both ShireId and PlayerId.
    /// </summary>
    private MonoPlayerConfiguration getShirePlayerConfiguration(APlayableMission mission, ParsedUserState userState, ParsedConfigItem[] items)
    {
        _enemyGo = new GameObject();
        _enemyGo.name = "enemyGo";

        MonoPlayerConfiguration enemyConfig = null;

        // The loading type is looked up by the shire's type in the battle types config.
        MissionLoadingType missionType = _GameConfig._BattleConfig._TypesConfig._TypeConfigs[mission._Shire._Type]._MissionLoadingType;
        if (missionType == MissionLoadingType.UserStateInvasion)
        {
            DebugLog.Info("PVP mission");
            var invasionPlayerConfig = _enemyGo.AddComponent<JsonStateInvasionPlayerServerConfiguration>();
            string playerId = (mission as InvasionConfiguredMission)._UserId;
            string invasionId = (mission as InvasionConfiguredMission)._ArmyId;
            invasionPlayerConfig.UserState = userState;
            invasionPlayerConfig.Items = items;
            invasionPlayerConfig.InvasionId = invasionId;
            invasionPlayerConfig.PlacementType = PlacementTypes.NoSetup;
            invasionPlayerConfig.PlayerId = playerId;

            // DontDestroyOnLoad applies to the component's whole GameObject, so _enemyGo survives
            // the battle scene load until cleanUpBattleGameObjects destroys it.
            DontDestroyOnLoad(invasionPlayerConfig);
            enemyConfig = invasionPlayerConfig;
        }
        else
        {
            var serverJsonPlayerConfig = _enemyGo.AddComponent<ShirePlayerConfiguration>();
            serverJsonPlayerConfig.ShireId = mission._ShireId;
            serverJsonPlayerConfig.PlacementType = PlacementTypes.NoSetup;
            serverJsonPlayerConfig.PlayerId = mission._ShireId;
            DontDestroyOnLoad(serverJsonPlayerConfig);
            enemyConfig = serverJsonPlayerConfig;
        }
        
        // Set player type
        PlayerTypes playerType = PlayerTypes.FastGreedyAI;
        // Strategy strings map to AI types, and any unknown or missing strategy keeps
        // FastGreedyAI. Example: "antiranged" gives AntiRangedAI, while "defensive" would give
        // FastGreedyAI.
        switch (mission._Shire._Strategy)
        {
            case "aggressive":
                playerType = PlayerTypes.FastGreedyAI;
                break;
            case "antimage":
                playerType = PlayerTypes.AntiMagesAI;
                break;
            case "antiranged":
                playerType = PlayerTypes.AntiRangedAI;
                break;
            case "prevent":
                playerType = PlayerTypes.DamagePreventionAI;
                break;
        }
        enemyConfig.PlayerType = playerType;
        
        return enemyConfig;
    }

    /// <summary>
    /// The human player's configuration uses Manual placement and _playerState.uuid as its id, so
    /// _playerState must be set before a battle is loaded.
    /// </summary>
    private MonoPlayerConfiguration getJsonStatePlayerServerConfiguration(ParsedUserState userState, ParsedConfigItem[] items)
    {
        _playerGo = new GameObject();
        _playerGo.name = "playerGo";
        var playerConfig = _playerGo.AddComponent<JsonStatePlayerServerConfiguration>();
        playerConfig.UserState = userState;
        playerConfig.Items = items;
        playerConfig.PlacementType = PlacementTypes.Manual;
        playerConfig.PlayerId = _playerState.uuid;
        DontDestroyOnLoad(playerConfig);
        return playerConfig;
    }

    /// <summary>
    /// The continent id is used both as the continent and as the terrain type of the map.
    /// </summary>
    private MapConfiguration getMapConfig(string mapId, string continentId, string materialSwap)
    {
        _mapConfigurationGo = new GameObject();
        _mapConfigurationGo.name = "mapGo";
        var mapConfig = _mapConfigurationGo.AddComponent<MapConfiguration>();
        mapConfig.ContinentId = continentId;
        mapConfig.MapName = mapId;
        mapConfig.TerrainType = continentId;
        mapConfig.MaterialSwapId = materialSwap;
        DontDestroyOnLoad(_mapConfigurationGo);
        return mapConfig;
    }

    /// <summary>
    /// Starts the load as a coroutine on this object and returns at once; the battle scene itself
    /// is loaded later through the module queue.
    /// </summary>
    public void NewBattle(APlayableMission eventInformation, bool startImmediatly = false)
    {
        this.StartCoroutine(NewBattleEnumerator(eventInformation, startImmediatly));
    }

    private IEnumerator NewBattleEnumerator(APlayableMission eventInformation, bool startImmediatly)
    {
        // Another mission is already being prepared, so this request is dropped.
        if (_loadingMission)
        {
            yield break;
        }

        // Destroys the objects left from a previous battle before new ones are created with the
        // same fields.
        cleanUpBattleGameObjects();

        this._startImmediatly = startImmediatly;
        this._currentMission = eventInformation;
        this._loadingScreenController.SetCurrentMission(eventInformation);
        // The battle loading screen is shown and the coroutine waits until its show animation
        // finishes, even when the mission turns out to be null below.
        yield return StartCoroutine(ShowLoadingScreen(GameModule.Battle));
        if (eventInformation == null)
        {
            yield break;
        }
        if(eventInformation._Shire != null)
            WorldMapViewController.SaveShireAsLastPlayedMission(eventInformation._Shire);

        // The guard is raised only now, just before the configuration coroutine starts.
        _loadingMission = true;
        this.StartCoroutine(OnPlayerStateForMissionLoad(GameModel.User.ParsedUserSession));
    }

    /// <summary>
    /// Builds the battle context on a persistent GameObject: HUD, end behaviour, state and
    /// interaction subscribers, XP formula and unit collection. Every object is kept in a field so
    /// cleanUpBattleGameObjects can destroy it later.
    /// </summary>
    private IMetaGameBattleContext createMetaGameBattleContext(ParsedUserSession userSession, FileBattleConfig battleConfig)
    {
        // Setup Meta battle behaviour
        _metaGameContextGo = new GameObject();
        _metaGameContextGo.name = "metaGameContextGo";
        var metaBattleContext = _metaGameContextGo.AddComponent<MetaGameBattleContext>();
        metaBattleContext.ShireId = _currentMission._ShireId;
        // The battle counts as the first battle only when the mission's shire is the configured
        // initial shire.
        if (_currentMission._ShireId == _GameConfig.mapConfig.initialShireId)
        {
            metaBattleContext.IsFirstBattle = true;
        }
        else
        {
            metaBattleContext.IsFirstBattle = false;
        }
        metaBattleContext.BattleCameraInfoObject = new BattleCameraInfo(_gameConfig.ShakeConfig);

        _contextBattleHud = Instantiate (contextBattleHudPrefab);
        // The HUD shows the sanitized device name for the local player and the mission's player
        // name for the opponent.
        _contextBattleHud.Player1Name = GetDeviceName ();
        _contextBattleHud.Player2Name = _currentMission.PlayerName ();
        // spawn the hud
        metaBattleContext.Hud = _contextBattleHud;
        DontDestroyOnLoad (_contextBattleHud);

        // Create end behaviour
        var fpsWatcher = GetComponent<Tools.FPSWatcher>();
        // One tracking logger receives both battle state and interaction events, and is also
        // passed to the end behaviour.
        var trackingLogger = new TrackingLogger(fpsWatcher, metaBattleContext.IsFirstBattle);
        _endBehaviourGo = new GameObject();
        _endBehaviourGo.name = "endBehaviourGo";
        var endBeh = _endBehaviourGo.AddComponent<GameflowEndBehaviour>();
        endBeh.Load(battleResults, trackingLogger);
        DontDestroyOnLoad(endBeh);
        metaBattleContext.EndBehaviour = endBeh;

        // Register state subscribers
        metaBattleContext.StateSubscribers.Add(new BattleUnityConsoleLogger());
        metaBattleContext.StateSubscribers.Add(new TutorialBattleEventVisualizer(_tutorialController));
        metaBattleContext.StateSubscribers.Add(trackingLogger);
        // Register interaction subscribers
        metaBattleContext.InteractionSubscribers.Add(trackingLogger);
        metaBattleContext.InteractionSubscribers.Add(new TutorialInteractionListener(_tutorialController));

        // Create XP formula configuration
        _unityXpFormula = new GameObject();
        _unityXpFormula.name = "unityXpFormula";
        var xpForm = _unityXpFormula.AddComponent<UnityXpFormula>();
        // The XP formula is built from the same battle config that is being set up.
        xpForm.InnerXpFormula = GetDefaultXpFormula(battleConfig);
        DontDestroyOnLoad(xpForm);
        metaBattleContext.XPFormula = xpForm;

        // Create UnitCollection
        _metaGameUnitCollectionGO = new GameObject();
        _metaGameUnitCollectionGO.name =  "metaGameUnitCollectionGO";
        var metaGameUnitColl = _metaGameUnitCollectionGO.AddComponent<MetaGameUnitCollection>();
        metaGameUnitColl.LoadUnits( _viewPresenter, _currentMission);
        metaBattleContext.UnitInfoCollection = metaGameUnitColl;
        DontDestroyOnLoad(_metaGameUnitCollectionGO);

        DontDestroyOnLoad(_metaGameContextGo);


        return metaBattleContext;
    }
    
    /// <summary>
    /// Waits three end-of-frame points and one more frame, then polls until no level is loading.
    /// The configurations below are therefore built only after any scene load in progress has
    /// ended.
    /// </summary>
    public IEnumerator OnPlayerStateForMissionLoad(ParsedUserSession userSession)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return null;

        while (ResourcesManager.Instance.IsLoadingLevel())
        {
            yield return null;
        }
        DebugLog.Warning("Start ShowBattle");

        // Create player configurations
        var enemyConfig = getShirePlayerConfiguration(_currentMission, userSession.user, GameModel.Config.ConfigFile.items);
        var playerConfig = getJsonStatePlayerServerConfiguration(userSession.user, GameModel.Config.ConfigFile.items);
        // For a battle started immediately, the human player also skips manual placement.
        if (_startImmediatly)
        {
            playerConfig.PlacementType = PlacementTypes.NoSetup;
        }
        // Build map configuration
        var mapConfig = getMapConfig(_currentMission._MapId, _currentMission._Shire._ContinentId, _currentMission._Shire._MaterialSwapId);

        // Create config
        ServerJsonConfigurationSource source = new ServerJsonConfigurationSource();
        // Loads the server JSON configuration asynchronously for the mission's map, spawn point
        // set and item data. The rest of the setup runs in the callback once loading finishes.
        source.Load(userSession, GameModel.Config.ConfigFile, _currentMission._MapId, _currentMission._SpawnPointSetId, _currentMission._ItemDataId, 

            () =>
        { 
            playerConfig.JsonSource = source;       //this has to be done here, because Init() method Hamster-Swapped order of loading 
            enemyConfig.JsonSource = source;        //previously occured deadlock, which loaded server json configuration before game object had loaded json states
                                                    
            _battleConfigGo = new GameObject();
            _battleConfigGo.name = "battleConfigGo";
            var battleConfig = _battleConfigGo.AddComponent<FileBattleConfig>();
            // The human player is listed first and the enemy second.
            var playerConfigurations = new List<MonoPlayerConfiguration>(){playerConfig, enemyConfig };
            battleConfig.Init(mapConfig, playerConfigurations);
         
            var factory = new EnvironmentFactory(GameModel.Config.ConfigFile.environmentItems);
            // Environment items listed for the mission are resolved through a factory built from
            // the config's environment item definitions.
            battleConfig.InitEnvironment(factory.GetEnvironment(_currentMission._EnvironmentItems));


            createMetaGameBattleContext(userSession, battleConfig);


            DontDestroyOnLoad(battleConfig);

            // move to battle scene
            ChangeGameModule(GameModule.Battle);
            _loadingMission = false;
        });

    }

    public void LoadWorldMap()
    {
        ChangeGameModule(GameModule.WorldMap);
    }

    #endregion
    #region Helper Methods

    public void OnApplicationQuit()
    {
        // Clears the cached singleton so any access after quit looks it up again through
        // GameFlowManagerView.
        _instance = null;
    }


    /// <summary>
    /// Lets code that is not a MonoBehaviour run coroutines on this object. Unity stops them if
    /// this component is destroyed or its GameObject is deactivated.
    /// </summary>
    public UnityEngine.Coroutine RequestCoroutine(IEnumerator coroutine)
    {
        return StartCoroutine(coroutine);
    }

    private IEnumerator TriggerCoroutine(Action coroutine)
    {
        // The action runs synchronously on the first step of the coroutine, then the coroutine
        // ends after one more frame.
        coroutine();
        yield return null;
    }

    #endregion

    #region Loading Screen Stuff

    /// <summary>
    /// Instantiates the panel from its prototype only when none exists. It returns the panel's Show
    /// enumerator without starting it, so callers wrap it in StartCoroutine.
    /// </summary>
    IEnumerator ShowLoadingScreen(GameModule module) {
        if (_loadingScreen == null) {
            GameObject panelGo = (GameObject)Instantiate(_loadingScreenPrototype.gameObject);
            _loadingScreen = panelGo.GetComponent<LoadingScreenPanel>();
        }

        return this._loadingScreen.Show(this._loadingScreenController, module);
    }

    private void HideLoadingScreen() {
        if (_loadingScreen == null)
            return;

        // When the panel is destroyed after hiding, the field is cleared so the next
        // ShowLoadingScreen creates a new panel. A call without a panel does nothing.
        _loadingScreen.OnDestroy += () => {_loadingScreen = null;};
        _loadingScreen.Hide();
    }

    #endregion

    public static string GetDeviceName()
    {
        string rawDeviceName = SystemInfo.deviceName;
        // Removes every character that is not an ASCII letter, a digit or whitespace, then turns
        // spaces into underscores. Example: "My Phone #2" becomes "My Phone 2" and then
        // "My_Phone_2".
        var rgx = new Regex("[^a-zA-Z0-9\\s]");
        return rgx.Replace(rawDeviceName, string.Empty).Replace(" ", "_");
    }

    public static string GetDeviceId()
    {
        var persistedDeviceId = Alsanor.DeviceInfo.DeviceId.uniqueIdentifier;
        // The first call stores the current unique identifier in PlayerPrefs, and every later call
        // returns the stored value, so the id stays the same even if the platform identifier
        // changes.
        if (!PlayerPrefs.HasKey("alsanorDeviceId"))
        {
            PlayerPrefs.SetString("alsanorDeviceId", persistedDeviceId);
        }
        persistedDeviceId = PlayerPrefs.GetString("alsanorDeviceId");


        return persistedDeviceId;
    }

    private DefaultXPFormula GetDefaultXpFormula(BattleDefinition config)
    {
        RegimentsXPConversionRate rates = _RegimentsController._RegimentXpConfig;
        // Only when the XpGainArmy feature is globally unlocked does the army score cost curve
        // apply, with the mission's army score. Otherwise the plain XP gain curve is used and
        // armyScore stays 0.
        bool xpScaledByArmyScore = _FeaturesUnlockController.IsFeatureGloballyUnlocked(FeatureType.XpGainArmy);

        double armyScore = 0f;
        CostCurve costCurve;
        if (xpScaledByArmyScore)
        {
            costCurve = _CostCurveController.GetCostCurve(rates._XpGainByArmyScoreCostCurveId);
            armyScore = _CurrentMission._ArmyScore;
        }
        else
        {
            costCurve = _CostCurveController.GetCostCurve(rates._XpGainCostCurveId);
        }


        int playerUnitsHP = 0;
        int playerUnitsSize = 0;
        int enemyUnitsSize = 0;

        // The human player and the first non-human player are picked from the battle config, and
        // their unit counts and HP totals feed the formula setup.
        var humanPlayer = config.Players.FirstOrDefault(player => player.Type == PlayerTypes.Human);
        var otherPlayer = config.Players.FirstOrDefault(player => player.Type != PlayerTypes.Human);
        enemyUnitsSize = otherPlayer.Units.Count();
        playerUnitsSize = humanPlayer.Units.Count();
        playerUnitsHP = otherPlayer.Units.Select(udef => udef.BattleDefinition.HP * udef.BattleDefinition.StackSize).Sum();

        DefaultXPFormula xpForm = new DefaultXPFormula();
        xpForm.Setup(rates._ClassXpModifiers, costCurve, xpScaledByArmyScore, rates._BaseXpModifier, rates._KillXpModifier, rates._DamageXpModifier,
            playerUnitsHP, playerUnitsSize, enemyUnitsSize, armyScore);

        // While a user event with the INCREASED_BATTLE_XP effect is active, a bonus of 2.0 is
        // added to the formula.
        if (_UserEventsController.HasActiveEffectOfType("INCREASED_BATTLE_XP"))
        {
            xpForm.AddBonus(2.0f);
        }

        return xpForm;
    }

    #region UserStateReload with timeout


    void OnApplicationPause(bool paused)
    {
        DebugLog.AddBreadcrumb("OnApplicationPause:" + paused);
        DebugLog.Info("OnApplicationPause({0})", paused);
        // Runs only on resume (paused is false) with an initialized session and user; pausing
        // itself does nothing here.
        if (GameModel.IsSessionInitialized && GameModel.User.IsInitialized && !paused)
        {
            DebugLog.Info("ResumedFromBackground. Reloading Userstate");
            string userId = IdentityPreferences.GetIdentity("userId");
            Hero.Network.State state = new Hero.Network.State(userId);
            double startTime = HeroTime.UtcNowUnixFractionalSeconds;


            _NetworkPopupSender.Send<ParsedUserState>( state, resp => {
                // The request round-trip in seconds goes to the model with the new state. Example:
                // a request sent at 1000.00 whose response arrives at 1000.75 passes 0.75.
                float timeSpent = (float)(HeroTime.UtcNowUnixFractionalSeconds - startTime);
                GameModel.LoadFromUserstate(resp, timeSpent);

                // A world map rebuild is needed only after returning from the cheat or forum page.
                // Each flag is cleared before ReloadWorldMap runs, so it triggers at most once per
                // resume.
                if (DidOpenCheatPage)
                {
                    DidOpenCheatPage = false;
                    DebugLog.AddBreadcrumb("DidOpenCheatPage: Reloading Worldmap");
                    ReloadWorldMap();
                }
                if (DidOpenForumPage)
                {
                    DidOpenForumPage = false;
                    DebugLog.AddBreadcrumb("DidOpenForumPage: Reloading Worldmap");
                    ReloadWorldMap();
                }
            }, null, null);


        }
    }

    #endregion


    private void cleanUpBattleGameObjects()
    {
        // Gathers every battle object field. Null entries are skipped, and an object already
        // destroyed compares equal to null in Unity, so calling this again does not destroy
        // anything twice.
        var allBattleGOs = new List<GameObject>
        {
            _playerGo, _enemyGo, _battleConfigGo, _endBehaviourGo, _mapConfigurationGo, _metaGameContextGo,
            _unityXpFormula, _metaGameUnitCollectionGO
        };

        allBattleGOs.ForEach(go =>
        {
            if (go != null) GameObject.Destroy(go);
        });

        // The HUD is destroyed through its GameObject, which also removes the component.
        if (_contextBattleHud != null)
            GameObject.Destroy (_contextBattleHud.gameObject);
    }
    #endregion
}
