/*
 * Drives world-map startup as a chain of coroutines begun in Start: it authorizes the device,
 * fetches the user session, then either jumps straight into the first battle with the bundled
 * config or brings server config and localization up to date by comparing the session's hashes
 * with what is loaded or cached. Config and localization text is kept in two CachedConfig files
 * and reused when the cached MD5 matches the session hash, and download failures show a retry
 * popup that reloads the world map. After optional asset-bundle syncing, LoadScene loads the map
 * scene additively and creates the view controller. Init then runs LoadGame, which waits on
 * _isMapLoaded before wiring the UI and invoking _onFinishedLoading.
 */
using General.CacheConfig;
using Hero.Logging;
using Hero.Models;
using Hero.Network;
using HeroLinq;
using HeroUI.Download;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using NamingConventions;
using System;
using System.Collections;
using System.Collections.Generic;
using Tutorial;
using UnityEngine;
using Alsanor.LitJSON;
using Alsanor.Services.ErrorAnalytics;
using HeroUI;
using Hero.Security;
using BattleInfoText;

public class WorldMapLoader : GameLoader
{
    /// <summary>
    /// Prefab that LoadScene instantiates; the instance must carry a TapRecognizer component, which
    /// is read from it and handed to the view controller.
    /// </summary>
    public GameObject _worldMapFingerGestures;

    /// <summary>
    /// Scene instance of the gesture prefab, created in LoadScene and destroyed in Destroy.
    /// </summary>
    private GameObject _fingerGestures;
    private WorldMapViewController _worldMapController;
    private TapRecognizer _tapRecognizer;
    /// <summary>
    /// Only LoadGame creates this factory and Unload clears it, so GetCommanderModel needs LoadGame
    /// to have run first.
    /// </summary>
    private Regiment3dFactory _armySpawner;
    /// <summary>
    /// Disk caches whose stored MD5 is compared with the session hashes so that a download can be
    /// skipped.
    /// </summary>
    private CachedConfig _cacheConfig;
    private CachedConfig _cacheLocalization;

    /// <summary>
    /// Reset at the start of LoadScene and set only at its end; LoadGame polls it each frame before
    /// building the UI.
    /// </summary>
    private bool _isMapLoaded;

    public WorldMapViewController _WorldMapController
    {
        get { return _worldMapController; }
        set { _worldMapController = value; }
    }

    public void Start()
    {
        _finishedLoading = false;
        // The caches are created before the coroutine starts, because GetConfigurationData and
        // GetLocalizationData read them.
        _cacheConfig = new CachedConfig("config_file");
        _cacheLocalization = new CachedConfig("localization_file");
        StartCoroutine(InitializeGame());
    }

    public override void OnApplicationPause()
    {
        // StoreCamera is required on Android in order to
        // restore camera on uninterrupted apps
        if (_worldMapController != null)
        {
            _worldMapController.StoreCameraPosition();
        }
    }

    /// <summary>
    /// Order matters: the session loaded by InitGameModel supplies the hashes and URLs the later
    /// steps read, and config is applied before localization and the user-state reload.
    /// </summary>
    private IEnumerator InitializeGame()
    {
        yield return StartCoroutine(InitGameModel());

        // A first-battle player skips the network config: bundled config is applied without a hash
        // check, bundled localization is used, and the battle starts without the world map scene
        // being loaded.
        var isFirstBattle = VerifyFirstBattle();
        if (isFirstBattle)
        {
            LoadBundledConfiguration();

            GameFlowManager._Instance.InitBundledLocalization(true);

            GameFlowManager._Instance.ReloadUserState();

            StartFirstBattle();
            yield break;
        }
        // Equal hashes mean the in-memory config is current, so it is only re-applied from
        // GameModel.Config instead of being fetched or read from cache.
        if (isConfigReloadNessecarry())
        {
            DebugLog.Info("reload config");
            yield return StartCoroutine(GetConfigurationData());
        }
        else
        {   // game config fixed and cached, skipping the fetch
            DebugLog.Info("no need to relaod config");
            GameFlowManager._Instance.GameModel.User.NotifyModelReloaded();
            GameFlowManager._Instance.LoadConfig(GameFlowManager._Instance.GameModel.Config.ConfigFile);
        }

        yield return StartCoroutine(GetLocalizationData());

        GameFlowManager._Instance.ReloadUserState();

        // Skipped when a sync with the backend has already finished.
        if (GameFlowManager._FeaturesUnlockController.IsFeatureUnlocked(FeatureType.BackgroundAssetBundleDownload) &&
            !ResourceDownload.FinishedSyncWithBackend)
        {
            yield return StartCoroutine(ResourceDownload.GetInstance().GetLoadAssetCoroutine(GameFlowManager._Instance.GameModel));
        }

        // The forced path may run the sync itself, then blocks entry to the map while any asset is
        // pending by switching the game module and ending this coroutine before StartWorldMap.
        if (GameFlowManager._FeaturesUnlockController.IsFeatureUnlocked(FeatureType.ForceAssetBundleDownload) &&
            !ResourcesManager.Instance.UseLocalBundles)
        {
            Debug.Log("Checking if assets are neccessary to download");
            if (!ResourceDownload.FinishedSyncWithBackend)
            {
                yield return StartCoroutine(ResourceDownload.GetInstance().GetLoadAssetCoroutine(GameFlowManager._Instance.GameModel));
            }

            int assetsPending = ResourceDownload.GetInstance().GetAssetsPending();
            if (assetsPending > 0)
            {
                Debug.Log(assetsPending + " Assets are missing. Forcing display of loading screen");
                GameFlowManager._Instance.ChangeGameModule(GameModule.ForceAssetBundleDownload);
                yield break;
            }
        }

        Debug.Log("Assets are downloaded or not needed yet. Proceeding to start World Map");

        yield return StartCoroutine(StartWorldMap());
        // Identity auto-validation happens only after the world map has been started.
        AutoLoginIdentityService();
    }

    /// <summary>
    /// True when the session's shires include C01_T001 with a mission attached; a null mission or
    /// any other shire id leaves it false.
    /// </summary>
    private bool VerifyFirstBattle()
    {
        foreach (var shire in GameFlowManager._Instance.GameModel.User.ParsedUserSession.user.world.shires)
        {
            if (shire.mission != null && shire.id == "C01_T001")
            {
                return true;
                
            }
        
        }
        return false;
    }

    /// <summary>
    /// True when the loaded config hash no longer matches the backend's current config hash from
    /// the session setup.
    /// </summary>
    private bool isConfigReloadNessecarry()
    {
        var gameModel = GameFlowManager._Instance.GameModel;
        return gameModel.Config.LoadedConfigHash != gameModel.User.ParsedUserSession.setup.config_file_hash;
    }

    private void StartFirstBattle()
    {
        // Finds the playable mission for the same shire id that VerifyFirstBattle tests and starts
        // it as a new battle.
        var mission = GameFlowManager._WorldMapController._PlayableMissions.Values.FirstOrDefault<APlayableMission>(m => m._ShireId == "C01_T001");
        GameFlowManager._Instance.NewBattle(mission, true);
    }


    private void AutoLoginIdentityService()
    {
        // Auto-validation runs only when the user-login feature is unlocked.
        if (GameFlowManager._ViewPresenter.IsFeatureUnlocked(FeatureType.UserLogin))
        {
            GameFlowManager._Instance.HeroIdentity.AutoValidateIdentities(MetaGameConstants.AUTOLOGINSOURCE_INITWORLDMAP);
        }
    }

    private IEnumerator StartWorldMap()
    {
        yield return StartCoroutine(LoadScene());
        Init();
    }

    /// <summary>
    /// Turns the callback-based register-then-authorize chain into a coroutine: the local flag
    /// flips inside the authorize callback and the loop yields each frame until then. An already
    /// authorized device skips all of it.
    /// </summary>
    private IEnumerator HeroAuthorization()
    {
        if (!GameFlowManager._NetworkController.IsAuthorized)
        {
            bool finished = false;
            GameFlowManager._NetworkController.RegisterDevice(delegate()
                { GameFlowManager._NetworkController.Authorize(() =>
                    {
                        // Identity init sits inside the callback so it runs only after
                        // authorization has completed.
                        GameFlowManager._Instance.HeroIdentity.Init(GameFlowManager._Instance._PopupFactory);
                        finished = true;
                        VideoAdsService.Instance.UpdateFyberWithCurrentSbsUser();
                    });
                }
            );
            while (!finished)
                yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator InitGameModel()
    {
        yield return null; // if one frame hasn't passed yet, some initializer might break the game
        yield return StartCoroutine(HeroAuthorization());

        // GetUserState can run here and again below when the session was new but the user model
        // still reports itself uninitialized.
        if (!GameFlowManager._Instance.GameModel.IsSessionInitialized)
        {
            DebugLog.Info("GameModel Session Initializing");
            yield return StartCoroutine(GetUserState());
            yield return StartCoroutine(GetDeviceToken());
            DebugLog.Info("Finished GameModel Session Initializing");
        }
        // Alway reload. Do not make this an else-if
        if (!GameFlowManager._Instance.GameModel.User.IsInitialized)
        {
            yield return StartCoroutine(GetUserState());
        }
    }

    /// <summary>
    /// Builds a Login command from the stored user id and device locale, waits for push
    /// registration to settle, and rebuilds the command with registration and platform ids when the
    /// registration changed. The send is asynchronous; its callback fills the game model, player
    /// state and server clock and sets the flag the final loop waits on.
    /// </summary>
    private IEnumerator GetUserState()
    {
        yield return null;
        bool finished = false;

        var userId = IdentityPreferences.GetIdentity("userId");
        Hero.Utils.Locale locale = Hero.Utils.LocaleHelper.GetLocale();
        string country = locale.CountryCode;
        Login command = new Login(userId, string.Empty, country, locale.LanguageCode);

        PushNotificationManager.CheckGCMRegistrationAndUpdateIfNecessary();
        while (PushNotificationManager.registeringDeviceOnGCM)
        {
            yield return new WaitForEndOfFrame();
        }
        if (PushNotificationManager.registrationIdChanged)
        {
            var registrationId = PlayerPrefs.GetString("registrationIdGCM");
            var platformId = PushNotificationManager.GetPlatformId();
            country = locale.CountryCode;
            command = new Login(userId, string.Empty, country, locale.LanguageCode, registrationId, platformId);
        }
        // Lets the callback measure the round trip in seconds, which is passed to LoadFromSession
        // as downloadTime.
        double startTime = HeroTime.UtcNowUnixFractionalSeconds;

        GameFlowManager._NetworkPopupSender.Send<ParsedUserSession>(command, delegate(ParsedUserSession userSession)
        {
            float downloadTime = (float)(HeroTime.UtcNowUnixFractionalSeconds - startTime);
            
            // Verbosity defaults to 0 when the session has no settings; it is stored in
            // PlayerPrefs and applied to the remote logger.
            int remoteLogVerbosity = 0;
            if(userSession.user.settings != null) remoteLogVerbosity = userSession.user.settings.clientLogVerbosity;
            PlayerPrefs.SetInt("remoteVerbosity", remoteLogVerbosity);
            RemoteLogger.SetVerbosity(remoteLogVerbosity);

            GameFlowManager._Instance.GameModel.LoadFromSession(userSession, downloadTime);
            GameFlowManager._PlayerState = userSession.user.CreatePlayerState();
            // Aligns HeroTime with the server clock from the session setup.
            HeroTime.SetServerUTCNow(userSession.setup.serverTime);
            finished = true;
        }, new BadConnectionInfo().SetTimeout(10000L));

        while (!finished)
            yield return new WaitForEndOfFrame();
    }

    private IEnumerator GetDeviceToken()
    {
        yield return null;
    }

    /// <summary>
    /// Used only on the first-battle path: the bundled text is paired with MetaData's bundled hash
    /// and checkHash is false, so no MD5 comparison is made.
    /// </summary>
    private void LoadBundledConfiguration()
    {
        TextAsset bundledConfig = ResourcesManager.Instance.Load<TextAsset>(Paths.BundledConfiguration);
        LoadConfigFile(bundledConfig.text, MetaData.bundledConfigurationHash, false);
    }

    /// <summary>
    /// Three outcomes: skip when the loaded localization hash equals the session's, load from cache
    /// when the cached MD5 matches, otherwise download and cache. A null or empty session hash
    /// always takes the load path, whatever is already loaded.
    /// </summary>
    private IEnumerator GetLocalizationData()
    {
        bool finished = false;

        string lastestHash = GameFlowManager._Instance.GameModel.User.ParsedUserSession.setup.localization_file_hash;

        //local hash from playerprefs via LoadedLocalizationHash
        bool isPlayingOnDevelopBackend = string.IsNullOrEmpty(lastestHash);
        if (isPlayingOnDevelopBackend || LocalizationManager.LoadedLocalizationHash != lastestHash)
        {
            if (_cacheLocalization.Exists() && _cacheLocalization.Md5() == lastestHash)
            {
                string config = _cacheLocalization.Load();
                OnReceiveLocalizationData(config, lastestHash);
                finished = true;
            }
            else
            {   // new config modified, has to fetch it.
                string latestURL = GameFlowManager._Instance.GameModel.User.ParsedUserSession.setup.localization_file_url;
                DebugLog.Info("_cacheLoacalization.exists: {0}", _cacheLocalization.Exists());
                DebugLog.Info("_cacheLoacalization.Md5(): {0}", _cacheLocalization.Md5());
                DebugLog.Info("lastestHash: {0}", lastestHash);
                DebugLog.Info("Downloading new localization json: {0}", latestURL);
                FileDownload.GetFile(latestURL,
                    delegate(string json)
                    {
                        OnReceiveLocalizationData(json, lastestHash);
                        // Caching and finishing follow processing, which returns even on a parse
                        // error because that error is logged inside OnReceiveLocalizationData.
                        _cacheLocalization.Save(json);
                        finished = true;
                    },
                    delegate
                    {
                        // The failure path leaves finished false, so this coroutine keeps yielding
                        // while the retry popup's action reloads the world map.
                        GameFlowManager._Instance._networkController.PopupSender.ShowRetryPopup(false, null,
                            delegate
                            {
                                DebugLog.AddBreadcrumb("Localization failed to download: Reloading Worldmap");
                                GameFlowManager._Instance.ReloadWorldMap();
                            });
                    }, FileDownload.FileDownloadType.LocalizationData);
            }
        }
        else
        {
            finished = true;
        }

        while (!finished)
            yield return null;
    }

    /// <summary>
    /// Loads config from cache when its MD5 equals the session hash; otherwise downloads it from
    /// the session URL, verifies and applies it, then caches the text.
    /// </summary>
    private IEnumerator GetConfigurationData()
    {
        bool finished = false;
        string lastestHash = GameFlowManager._Instance.GameModel.User.ParsedUserSession.setup.config_file_hash;
        if (_cacheConfig.Exists() && _cacheConfig.Md5() == lastestHash)
        {
            tryLoadConfig(_cacheConfig.Load(), lastestHash, "cache of " + lastestHash);
            finished = true;
        }
        else
        {   // new config modified, has to fetch it.
            string latestURL = GameFlowManager._Instance.GameModel.User.ParsedUserSession.setup.config_file_url;
            DebugLog.Info("Downloading new config json: {0}", latestURL);
            FileDownload.GetFile(latestURL,
                delegate(string json)
                {
                    tryLoadConfig(json, lastestHash, "contents of " + latestURL);
                    // Saved even when tryLoadConfig caught a failure, since that method reports
                    // errors instead of throwing.
                    _cacheConfig.Save(json);
                    finished = true;
                },
                delegate
                {
                    GameFlowManager._Instance._networkController.PopupSender.ShowRetryPopup(false, null,
                        delegate
                        {
                            DebugLog.AddBreadcrumb("Config failed to download: Reloading Worldmap");
                            GameFlowManager._Instance.ReloadWorldMap();
                        });
                }, FileDownload.FileDownloadType.ConfigFile);
        }

        while (!finished)
            yield return null;
    }

    /// <summary>
    /// Turns any failure in OnReceivedConfigFile, a hash mismatch or a JSON error, into a logged
    /// error and a retry popup that reloads the world map; source only labels the log entry.
    /// </summary>
    private void tryLoadConfig(string config, string expectedHash, string source)
    {
        try
        {
            OnReceivedConfigFile(config, expectedHash);
        }
        catch (Exception e)
        {
            var parameters = new Dictionary<string, object>{
                                                              {"url", source}
                                                          };
            // Config text is attached to the log only when it is under 1000 characters, keeping
            // large payloads out of the error report.
            if (config.Length < 1000)
                parameters.Add("data", config);
            DebugLog.Error("Error parsing cached config file {0} - {1}", e.ToString(), parameters);
            GameFlowManager._NetworkPopupSender.ShowRetryPopup(false, string.Empty+System.Guid.NewGuid(),
                delegate
                {
                    DebugLog.AddBreadcrumb("Cached Config failed to download: Reloading Worldmap");
                    GameFlowManager._Instance.ReloadWorldMap();
                }
                );
        }
    }

    /// <summary>
    /// Parse errors are logged and swallowed, and the hash is recorded only after processing
    /// succeeds, so a failed parse leaves LoadedLocalizationHash unchanged and the next start loads
    /// again.
    /// </summary>
    public void OnReceiveLocalizationData(string json, string hash)
    {
        try
        {
            LocalizationManager.ProcessLanguageData(json);
            LocalizationManager.LoadedLocalizationHash = hash;
        }
        catch (Exception e)
        {
            var parameters = new Dictionary<string, object>{
                                                              {"url", GameFlowManager._Instance.GameModel.User.ParsedUserSession.setup.localization_file_url}
                                                          };
            Log.Error(e, "Error parsing loca file", parameters);
        }
    }

    public void OnReceivedConfigFile(string json, string expectedHash)
    {
        LoadConfigFile(json, expectedHash, true);
    }

    /// <summary>
    /// Steps in order: verify the hash, parse the JSON, store it with its hash in the config model,
    /// notify the user model, then apply the parsed config. A mismatch throws before anything is
    /// stored.
    /// </summary>
    private void LoadConfigFile(string json, string expectedHash, bool checkHash = true)
    {
        if (checkHash)
        {
            // The computed MD5 is lowercased, so expectedHash must be lowercase hex for Equals to
            // match.
            string hash = SecurePlayerPrefs.GenerateMD5(json).ToLower();
            if (!expectedHash.Equals(hash))
            {
                string warning = String.Format("Config file MD5({1}) differs from what the backend has({0})", expectedHash, hash);
                Log.Warning(warning);
                throw new ApplicationException(warning);
            }
        }

        ParsedConfigFile configData = JsonMapper.ToObject<ParsedConfigFile>(json);
        GameFlowManager._Instance.GameModel.Config.LoadFile(configData, expectedHash);
        GameFlowManager._Instance.GameModel.User.NotifyModelReloaded();
        GameFlowManager._Instance.LoadConfig(configData);
    }

    /// <summary>
    /// Called after StartWorldMap's scene load; LoadGame still waits on _isMapLoaded in case Init
    /// comes earlier.
    /// </summary>
    public override void Init()
    {
        base.Init();
        StartCoroutine(LoadGame());
    }

    private void LoadWorldMapViewHandler()
    {
        // Needs the controller and tap recognizer that LoadScene set up; the view handler is found
        // among loaded objects by type.
        WorldMapViewHandler _worldMapView = FindObjectOfType<WorldMapViewHandler>();
        _worldMapController.Init(_tapRecognizer, _worldMapView, GameFlowManager._WorldMapController, GameFlowManager._ProvinceController, GameFlowManager._GameConfig, GameFlowManager._ShopController, GameFlowManager._UIStateMachine, GameFlowManager._ViewPresenter, GameFlowManager._Instance._UIFactory, GameFlowManager._Instance._PopupFactory, ScreenServices.Instance.PopupQueue);
    }

    /// <summary>
    /// Drops the view controller reference and army factory; gesture objects and controller
    /// teardown are left to Destroy.
    /// </summary>
    public override void Unload()
    {
        base.Unload();
        _WorldMapController = null;
        _armySpawner = null;
    }

    /// <summary>
    /// Destroys the gesture instance, tears down the view controller and has the flow manager clean
    /// up, each guarded against null.
    /// </summary>
    public override void Destroy()
    {
        DebugLog.Info("Destroying WorldMapLoader");
        _tapRecognizer = null;

        if(_fingerGestures != null)
            UnityEngine.Object.Destroy(_fingerGestures);

        _fingerGestures = null;

        _worldMapFingerGestures = null;
        if (_worldMapController != null)
        {
            _worldMapController.Destroy();
        }
        _worldMapController = null;
        _worldMapController = null;
        if(GameFlowManager._Instance != null)
            GameFlowManager._Instance.Cleanup();
        base.Destroy();
    }

    /// <summary>
    /// Loads the WorldMap scene additively, instantiates the gesture prefab, takes its
    /// TapRecognizer, creates a fresh view controller and initializes input before flagging the map
    /// as loaded.
    /// </summary>
    private IEnumerator LoadScene()
    {
        _isMapLoaded = false;
        yield return null;

        var sceneToLoad = "WorldMap";
        if (sceneToLoad != string.Empty)
        {
            var asyncLevel = ResourcesManager.Instance.LoadLevelAdditiveAsync(sceneToLoad);
            yield return asyncLevel;
        }

        _fingerGestures = GameLoader.InstantiatePrefab(_worldMapFingerGestures);
        // Yields each frame until the gesture instance exists.
        while (_fingerGestures == null)
            yield return null;

        _tapRecognizer = _fingerGestures.GetComponent<TapRecognizer>();
        _worldMapController = new WorldMapViewController();
        GameFlowManager._InputHandler.Init();
        _isMapLoaded = true;
    }

    private IEnumerator LoadGame()
    {
        while (!_isMapLoaded)
        {
            yield return null;
        }
        _finishedLoading = false;
        // Tutorials stay disabled while the map UI is built and are re-enabled before
        // OpenWorldMap, so the tutorial check further down can start one.
        GameFlowManager._TutorialController.Enabled = false;

        _armySpawner = new Regiment3dFactory();
        var lastMission = GameFlowManager._CurrentMission;
        var pvse = GameFlowManager._ViewPresenter.PVSEPresenter;
        // Captured before the UI opens: true when the last mission was PVSE and the brigand island
        // is open or access is in assault, in which case the island is reopened after loading.
        bool lastMissionWasBrigand = lastMission != null && lastMission.IsPVSE && (pvse.IsBrigandIslandOpen || pvse.AccessState == PVSEAccessState.Assault);

        LoadWorldMapViewHandler();
        
        GameObject bitSystemPrefab = ResourcesManager.Instance.Load(LoadingConstants.BIT_SYSTEM_PREFAB) as GameObject;
        BITSystem bitSystem = InstantiatePrefab<BITSystem>(bitSystemPrefab);

        GameFlowManager._Instance.HeroViewDelegate.PreloadStates();
        GameFlowManager._TutorialController.Enabled = true;
        GameFlowManager._UIStateMachine.OpenWorldMap();

        // Marked finished before the optional brigand-island state and the post-load services run.
        _finishedLoading = true;

        if (lastMissionWasBrigand)
        {
            var poi = GameFlowManager._WorldMapController.GetPVSEPoi();
            GameFlowManager._UIStateMachine.OpenBrigandIsland(poi);
        }

        GameFlowManager._TutorialController.TryStartingTutorial(TutorialEntryPoint.ChangedUIState, HeroUI.State.WorldMap.ToString());

        GameFlowManager._ShopController.InitializeInAppPurchaseAndConsumeUnconsumedProducts();
        GameFlowManager._AchievementController.UpdateAchievementProgress();

        GameFlowManager._VideoAdsRecoveryService.GrantAdFailureFallbackRewardIfNecessary();

        // Completion is reported only through _onFinishedLoading; with no callback bound, the
        // failure is logged instead.
        if (_onFinishedLoading != null)
        {
            _onFinishedLoading();
        }
        else
        {
            Log.Error("Could not LoadGame(), because no Action is bound to onFinishLoading");
        }
    }

    public void GetCommanderModel(StatefulRegiment regiment, bool isBarrack, System.Action<CharacterModelConfiguration> onModelLoaded)
    {
        // Delegates to the factory created in LoadGame.
        _armySpawner.GetCommanderModel(regiment, isBarrack, onModelLoaded);
    }
}
