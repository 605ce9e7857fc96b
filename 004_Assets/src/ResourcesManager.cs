/*
 * Loads Unity assets, scenes and streaming videos either from the built-in Resources folder or
 * from downloaded asset bundles, and caches loaded objects by id. Awake builds the lookup tables
 * and applies a JSON description from Resources. That description fills the base asset, scene and
 * streaming tables and the asset-to-bundle mapping. An asynchronous request is answered from the
 * cache, or queued in _loadingTasks under its id while a coroutine loads it from Resources or from
 * its dependency and leaf bundles. The load coroutines finish through InvokeAll, which runs every
 * callback queued under a key, so concurrent requests share one load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using HeroLinq;
using Alsanor.LitJSON;

using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using System.Runtime.CompilerServices;
using HeroUI.Download;

/// <summary>
/// Signature for OnAssetBundleNotDownloaded subscribers, raised with no arguments by
/// FailAssetBundle. That happens when a bundle-backed load finds its bundle missing or unresolved
/// and the caller asked for error reporting, or when no bundle mapping exists at all.
/// </summary>
public delegate void OnAssetBundleNotDownloadedHandler();

/// <summary>
/// Resources manager.
/// </summary>
public class ResourcesManager: MonoBehaviour, IResourcesManager
{

    #region private members

    // Name of bundle of shaders dependencies
    public const string SHADER_BUNDLE = "shaderdependencies";
    /// <summary>
    /// Name of the JSON TextAsset that Awake loads through Resources.Load and deserializes as a
    /// ResourcesBundle; when it is absent the tables stay empty and Data stays null.
    /// </summary>
    public const string RESOURCES_DATA_JSON = "ResourcesData.json";

    /// <summary>
    /// Json file with dependency and other building asset bundle info
    /// </summary>
    public const string RESOURCES_DATA_STRUCTURE_JSON = "ResourcesDataStructure.json";

    /// <summary>
    /// Holds the ResourcesManager instance
    /// </summary>
    private static IResourcesManager _instance = null;

    /// <summary>
    /// Caches resources data instance
    /// </summary>
    private ResourcesData _dataInstance = null;

    /// <summary>
    /// Caches resources data structure instance
    /// </summary>
    private ResourcesDataStructure _dataStructureInstance = null;

    /// <summary>
    /// Counts the loading levels - synchronous and asynchronous
    /// </summary>
    private int _loadingLevelCount;

    /// <summary>
    /// Caches the loaded resources
    /// </summary>
    private Dictionary<string, Object> _resources         = null;

    /// <summary>
    /// Caches the loaded resources permanently
    /// </summary>
    private Dictionary<string, Object>  _persistentResources = null;

    /// <summary>
    /// Caches the loading tasks
    /// </summary>
	private Dictionary<string, List<Action<Object>>> _loadingTasks = null;

    /// <summary>
    /// Downloaded bundles keyed by the full path or URL that GetAssetBundlePath produces, not by
    /// bundle hash. Entries are added only on a successful download and emptied by UnloadAssets and
    /// InitAssetBundleLoading. The shader bundle is served from _shadersBundle instead of this
    /// table.
    /// </summary>
    private Dictionary<string, AssetBundle> _loadedAssetBundles = null;

    /// <summary>
    /// Caches the local scenes (i.e. scenes in the base)
    /// </summary>
    private Dictionary<string, ResourcesData.Scene> _localScenes = null;
    /// <summary>
    /// Caches the local assets (i.e. assets in the base)
    /// </summary>
    private Dictionary<string, ResourcesData.Asset> _localAssets = null;

    /// <summary>
    /// Caches the local streaming assets
    /// </summary>
    private Dictionary<string, ResourcesData.StreamingAsset> _localStreamingAssets = null;

    /// <summary>
    /// Caches the asset bundle mapping
    /// </summary>
    private Dictionary<string, ParsedAssetsDependencies> _assetBundles = null;

    /// <summary>
    /// Caches the AssetBundle containing shaders so that we don't load it every time
    /// </summary>
    private AssetBundle _shadersBundle = null;

    /// <summary>
    /// True while the AssetBundle containing shaders is being loaded
    /// </summary>
    private bool _shadersBundleLoading = false;

    #endregion

    #region public events

    /// <summary>
    /// Event thrown when an assetbundle was not downloaded and is required to load a scene/asset
    /// </summary>
    public static event OnAssetBundleNotDownloadedHandler OnAssetBundleNotDownloaded;

    #endregion

    #region public json methods

    /// <summary>
    /// Replaces Data when the bundle carries one, then drops both caches, persistent objects
    /// included, and rebuilds the local asset, scene and streaming tables from it. The
    /// asset-to-bundle mapping is only installed when it has at least one path.
    /// FinishedLoadingAssetBundled turns true for any non-null input, even one without bundle
    /// paths, and a null argument changes nothing.
    /// </summary>
    void IResourcesManager.InitAssetBundleLoadingFromJson(ResourcesBundle bundleData) {
        if (bundleData != null) {
            if (bundleData.GameResourcesData != null) {
                Data = bundleData.GameResourcesData;
                EmptyCache();
                _persistentResources.Clear();
                InitLoadedAssets();
            }
            ParsedAssets assetRef = bundleData.AssetBundleRef;
            if (assetRef != null && assetRef.paths != null && assetRef.paths.Count > 0) {
                // InitAssetBundleLoading reads Data.UsingAssetBundle, so this step relies on Data
                // having been assigned above or by an earlier call.
                InitAssetBundleLoading(assetRef.paths);
            }
            FinishedLoadingAssetBundled = true;
        }
    }

    bool IResourcesManager.UseLocalBundles =>  UseLocalAssetBundles;

    #endregion

    #region public methods

    string IResourcesManager.GetMockAssetBundleFolder() => GetMockAssetBundlePath();

    string IResourcesManager.GetPlatform() => GetPlatformPath();

    void IResourcesManager.ClearCache() => EmptyCache();

    void IResourcesManager.UnLoad() => UnloadAssets();

    /// <summary>
    /// Base membership comes from the _localAssets table built by InitLoadedAssets, which also
    /// holds pending bundle assets when bundles are not in use.
    /// </summary>
    bool IResourcesManager.IsAssetInBase(string file) => _localAssets.ContainsKey(file);

    /// <summary>
    /// Keys here are asset or scene ids from the bundle mapping; before a mapping is installed the
    /// table is the empty one created in Awake, so the answer is false.
    /// </summary>
    bool IResourcesManager.IsAssetInBundle(string file) => _assetBundles.ContainsKey(file);

    bool IResourcesManager.IsAssetAnywhere(string file) {
        var self = this as IResourcesManager;
        return self.IsAssetInBase(file) || self.IsAssetInBundle(file);
    }

	/// <summary>
    /// Determines if the specified file exist in base or asset bundle and returns it
	/// </summary>
    string IResourcesManager.FindAssetFromList(string[] filesToCheck) {
        var self = this as IResourcesManager;
        // Checks in array order, so the first id found in the base or in a bundle wins; with no
        // match, or an empty array, the result is string.Empty.
        foreach (var file in filesToCheck) {
            if (self.IsAssetAnywhere(file)) return file;
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the keys of the transient cache when persistent is false, otherwise those of the
    /// persistent cache; ids whose stored object is null still appear, since LoadAsset and
    /// LoadAssetAsyncEnum store null results too.
    /// </summary>
    string[] IResourcesManager.GetCachedAssetNames(bool persistent) =>
        !persistent ? _resources.Keys.ToArray() : _persistentResources.Keys.ToArray();

    /// <summary>
    /// Looks at keys only, so an id whose cached value is null from a failed load counts as cached
    /// here, while GetFromCache treats it as a miss.
    /// </summary>
    bool IResourcesManager.IsCached(string assetId) =>
       _persistentResources.ContainsKey(assetId) || _resources.ContainsKey(assetId);

    void IResourcesManager.Preload(string assetId, bool reportErrorWhenMissing, bool persistent, Action<Object> onPreloaded) =>
        PreloadAsset(assetId, reportErrorWhenMissing, persistent, onPreloaded);

    void IResourcesManager.PreloadPackage(string packageId, bool reportErrorWhenMissing, bool persistentInCache) =>
        PreloadPackageAssets(packageId, reportErrorWhenMissing, persistentInCache);

    /// <summary>
    /// GetSceneByName only searches scenes that are currently loaded, so the scene must be loaded
    /// first; otherwise an error is logged and the active scene is unchanged.
    /// </summary>
    void IResourcesManager.SetSceneActive(string levelId) {
        var scene = SceneManager.GetSceneByName(levelId);
        if (scene.IsValid()) {
            SceneManager.SetActiveScene(scene);
            DebugLog.Info("Set scene '{0}' active to select lightmaps from that scene", levelId);
        } else
            DebugLog.Error("Could not find scene '{0}' to set active!", levelId);
    }

    string[] IResourcesManager.GetPackageBundles(string packageId) => GetPackageBundleNames(packageId);

    /// <summary>
    /// Synchronous path: it never touches asset bundles, only the caches and Resources, and stores
    /// its result in the transient cache.
    /// </summary>
    Object IResourcesManager.Load(string file) => LoadAsset<Object>(file, false);

    T IResourcesManager.Load<T>(string file) => LoadAsset<T>(file, false);

    /// <summary>
    /// May invoke onLoad before returning, in which case the returned Coroutine is null; see
    /// LoadAssetAsync.
    /// </summary>
    Coroutine IResourcesManager.LoadAsync(string file, Action<Object> onLoad, bool reportErrorWhenMissing, bool persistentCache) =>
        LoadAssetAsync(file, onLoad, reportErrorWhenMissing, persistentCache);

    Coroutine IResourcesManager.LoadAsync<T>(string file, Action<T> onLoad, bool reportErrorWhenMissing, bool persistentCache) =>
        LoadAssetAsync(file, onLoad, reportErrorWhenMissing, persistentCache);

    /// <summary>
    /// Looks up the id exactly as given, whereas StreamVideoFile strips the directory and extension
    /// from its path before the same lookup.
    /// </summary>
    bool IResourcesManager.IsStreaminAssetAvailable(string fileId) => _localStreamingAssets.ContainsKey(fileId);

    void IResourcesManager.StreamVideo(string videoId) => StreamVideoFile(videoId);

    /// <summary>
    /// Reports only scenes in the base table; a scene that exists only in a bundle gives false here
    /// although LoadLevel can still load it through LoadSceneFromAssetBundle.
    /// </summary>
    bool IResourcesManager.IsLevelAvailable(string levelId) => _localScenes.ContainsKey(levelId);

    bool IResourcesManager.IsLoadingLevel() => IsUnityLoadingLevel();

    void IResourcesManager.LoadLevel(string levelId) => LoadUnityLevel(levelId);

    void IResourcesManager.LoadLevelAdditive(string levelId) => LoadUnityLevelAdditive(levelId);

    YieldInstruction IResourcesManager.LoadLevelAsync(string levelId) => LoadUnityLevelAsync(levelId);

    YieldInstruction IResourcesManager.LoadLevelAdditiveAsync(string levelId) => LoadUnityLevelAdditiveAsync(levelId);

    /// <summary>
    /// GetSceneByName returns an invalid scene for names that are not loaded, and its isLoaded is
    /// false, so unknown ids read as not finished.
    /// </summary>
    bool IResourcesManager.IsSceneFinishLoading(string levelId) => SceneManager.GetSceneByName(levelId).isLoaded;
    #endregion

    #region static properties

    /// <summary>
    /// Gets the ResourcesManager instance
    /// </summary>
    /// <value>The instance.</value>
    public static IResourcesManager Instance {
        // Outside play mode the instance is looked up on the fixed scene path on every read. In
        // play mode it is whatever the most recent Awake stored, and null after OnDestroy clears
        // it.
        get {
            // Look the instance up in the scene if application is not running
            if (!Application.isPlaying) {
                GameObject go = GameObject.Find("/PersistentScripts/ResourcesManager");
                if (go != null) {
                    _instance = go.GetComponent<ResourcesManager>();
                    DebugLog.Info("Found instance in scene ");
                } else {
                    DebugLog.Error("Could not find gameObject");
                }
            }
            if (_instance == null) {
                DebugLog.Error("No resourcesManager found in scene, drag a ResourcesManager script on a gameObject of this scene to fix this.");
            }

            return _instance;
        }
    }

    #endregion

    #region properties
    /// <summary>
    /// Instance of resources data that is loaded from json
    /// </summary>
    public ResourcesData Data { get; private set; }

    /// <summary>
    /// Instance of resources data structure that is loaded from json
    /// </summary>
    public ResourcesDataStructure DataStructure {
        // Loaded lazily from Resources on first read and then kept. If the file is missing the
        // field stays null, and every later read retries and logs again. PreloadPackageAssets
        // reads the field directly, so packages are only known once this getter has run.
        get {
            if (_dataStructureInstance == null) {
                TextAsset asset = UnityEngine.Resources.Load<TextAsset>(ResourcesManager.RESOURCES_DATA_STRUCTURE_JSON);
                if (asset != null)
                    _dataStructureInstance = JsonMapper.ToObject<ResourcesDataStructure>(asset.text);
                else
                    DebugLog.Error("File '{0}' does not exist!", ResourcesManager.RESOURCES_DATA_STRUCTURE_JSON);
            }
            return _dataStructureInstance;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="ResourcesManager"/> 
    /// has finished loading all asset bundles
    /// </summary>
    /// <value><c>true</c> if finished loading asset bundled; otherwise, <c>false</c>.</value>
    public bool FinishedLoadingAssetBundled { get; private set; }
    #endregion

    #region public methods
    /// <summary>
    /// Init the asset bundle loading using the json deserialization instead of the build processor
    /// </summary>
    /// <param name="assetMapping">Asset bundles and their dependencies</param>
    public void InitAssetBundleLoading(Dictionary<string, ParsedAssetsDependencies> assetMapping)
    {
        // Needs Data to be set. The mapping is ignored unless bundles are in use and it has
        // entries. On acceptance, queued loading callbacks and the loaded-bundle table are dropped
        // without running or unloading them, and the shader bundle download starts. The mapping
        // must contain the SHADER_BUNDLE key, which CacheShaderAssetBundleEnum reads by indexer.
        if (Data.UsingAssetBundle && assetMapping != null && assetMapping.Count > 0)
        {
            _assetBundles = assetMapping;
						_loadingTasks.Clear();
						_loadedAssetBundles.Clear();
            CacheShaderAssetBundle();
            DebugLog.Info(string.Format("Initialize with {0} bundles", _assetBundles.Count));
        }
    }

    /// <summary>
    /// Gets the debug info.
    /// </summary>
    /// <returns>The debug info.</returns>
    public string GetDebugInfo() {
        // Null tables count as zero, so this can be called before Awake has created them.
        return string.Format("Local asset {0}\n local scenes {1}\n local streaming asset {2}\n asset bundles {3}\n loading task {4}\n loaded asset bundles {5}\n",
            _localAssets == null ? 0 : _localAssets.Count,
            _localScenes == null ? 0 : _localScenes.Count,
            _localStreamingAssets == null ? 0 : _localStreamingAssets.Count,
            _assetBundles == null ? 0 : _assetBundles.Count,
            _loadingTasks == null ? 0 : _loadingTasks.Count,
            _loadedAssetBundles == null ? 0 : _loadedAssetBundles.Count);
    }

    #endregion

    #region gameobject callbacks

    protected void Awake() {
        // A second instance only logs an error and then takes over _instance from the first.
        if (_instance != null) {
            Alsanor.Services.ErrorAnalytics.Log.Error("ResourceManager.AwakeException", "There should be only one instance of ResourcesManager");
        }
        _instance = this;
        // The tables must exist before the JSON is applied, because InitAssetBundleLoadingFromJson
        // and the methods it calls clear and fill them; _instance is set above because that call
        // goes through it.
        _resources = new Dictionary<string, Object>();
        _persistentResources = new Dictionary<string, Object>();
        _loadingTasks = new Dictionary<string, List<Action<Object>>>();
				_loadedAssetBundles = new Dictionary<string, AssetBundle>();
        _localScenes = new Dictionary<string, ResourcesData.Scene>();
        _localAssets = new Dictionary<string, ResourcesData.Asset>();
        _localStreamingAssets = new Dictionary<string, ResourcesData.StreamingAsset>();
        _assetBundles = new Dictionary<string, ParsedAssetsDependencies>();
        TextAsset dataFile = UnityEngine.Resources.Load<TextAsset>(RESOURCES_DATA_JSON);
        if (dataFile != null) {
            // Any exception while parsing or applying the data is logged and swallowed, leaving
            // whatever state had been reached.
            try {
                string text = dataFile.text;
                ResourcesBundle rd = JsonMapper.ToObject<ResourcesBundle>(text);
                _instance.InitAssetBundleLoadingFromJson(rd);
            } catch (Exception e) {
                DebugLog.Error("Fatal error : {0}", e.Message);
            }
        }
        // Keeps the manager and its caches alive across the non-additive scene loads that
        // LoadUnityLevel performs.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Only the two object caches are dropped; loaded bundles are not unloaded here. Clearing
    /// _instance lets a later Awake register without the duplicate-instance error.
    /// </summary>
    protected void  OnDestroy() {
        EmptyCache();
        _resources = null;
        if (_persistentResources != null)
            _persistentResources.Clear();
        _persistentResources = null;
        _instance = null;
    }

    #endregion

    #region private methods

    private Coroutine CacheShaderAssetBundle() {
        return StartCoroutine(CacheShaderAssetBundleEnum());
    }

    /// <summary>
    /// Raises _shadersBundleLoading for its whole run, so LoadAssetBundleFromCacheOrDownloadEnum
    /// waits instead of downloading the shader bundle a second time. On failure _shadersBundle
    /// keeps its previous value, and waiting requests receive that value.
    /// </summary>
    private IEnumerator CacheShaderAssetBundleEnum() {
        _shadersBundleLoading = true;
        var shaderBundlePath = GetAssetBundlePath(_assetBundles[SHADER_BUNDLE].hash);
        using (WWW request = WWW.LoadFromCacheOrDownload(shaderBundlePath, 0)) {
            yield return request;
            if (!string.IsNullOrEmpty(request.error)) {
                ReportWwwError("ResourceManager.CacheShaderAssetBundleEnumException", "Asset bundle can't be loaded", shaderBundlePath, 0, request.error);
            }
            else {
                _shadersBundle = request.assetBundle;
            }
        }
        _shadersBundleLoading = false;
    }

    /// <summary>
    /// Cache buster for WWW download
    /// </summary>
    private string CacheBuster(string path) {
        return path + "?";
    }

    /// <summary>
    /// Empties the in memory cache of non persistent resources
    /// </summary>
    private void EmptyCache() {
        if (_resources != null)
            _resources.Clear();
    }

    /// <summary>
    /// Unloads the unused assets and asset bundles
    /// </summary>
    private void UnloadAssets() {
				// Unload(false) frees each bundle's data but leaves objects already loaded from it
				// in memory. Dropping the transient cache afterwards removes this manager's
				// references, so UnloadUnusedAssets can release them. Persistent cache entries and
				// the shader bundle are untouched.
				foreach (var kv in _loadedAssetBundles) {
						if (kv.Value != null) {
							kv.Value.Unload(false);
						}
				}
				_loadedAssetBundles.Clear();
        //Unload the unused assets in the -> cache for loaded resources
        EmptyCache();
        UnityEngine.Resources.UnloadUnusedAssets();
    }

    private string GetMockAssetBundlePath() {
        return Path.Combine(Application.persistentDataPath, "gameAssets");
    }

    /// <summary>
    /// Builds the download location from a bundle hash: a file URL under the mock folder when local
    /// bundles are selected, otherwise the URL from ResourceDownload.GetLocalUrl. The result is
    /// also the key used in _loadingTasks and _loadedAssetBundles.
    /// </summary>
    private string GetAssetBundlePath(string asset) {
        if (UseLocalAssetBundles) return string.Format("file://{0}/{1}", GetMockAssetBundlePath(), asset);
        return ResourceDownload.GetLocalUrl(asset);
    }


    /// <summary>
    /// Each category is rebuilt only when both its base list and its pending list are present;
    /// otherwise the old table is kept. With bundles off, pending entries join the local tables, so
    /// LoadAssetAsync loads them from Resources like base entries.
    /// </summary>
    private void InitLoadedAssets() { 
        if (Data.ResourcesAssets != null && Data.PendingAssetBundles != null) {
            _localAssets.Clear();
            AddResources(Data.ResourcesAssets);
            if (!Data.UsingAssetBundle) AddResources(Data.PendingAssetBundles);
        }

        if (Data.Scenes != null && Data.PendingScenesBundles != null) {
            _localScenes.Clear();
            AddScenes(Data.Scenes);
            if (!Data.UsingAssetBundle) AddScenes(Data.PendingScenesBundles);
        }

        if (Data.StreamingAssets != null && Data.PendingStreamingAssetBundles != null) {
            _localStreamingAssets.Clear();
            AddStreamingAssets(Data.StreamingAssets);
            if (!Data.UsingAssetBundle) AddStreamingAssets(Data.PendingStreamingAssetBundles);
        }

    }

    /// <summary>
    /// On a duplicate id the first entry is kept and a warning is logged; the array must not be
    /// null, which the caller's check ensures.
    /// </summary>
    private void AddScenes(ResourcesData.Scene[] scenes) {
        for (int i = 0; i < scenes.Length; i++) {
            var scene = scenes[i];
            if (!_localScenes.ContainsKey(scene.Id))
                _localScenes.Add(scene.Id, scene);
            else {
                Alsanor.Services.ErrorAnalytics.Log.Warning("ResourceManager.AssetAlreadyLoaded", "Scene is already loaded", new Dictionary<string, object>() { { "scene", scene.Id } });
            }
        }
    }

    /// <summary>
    /// Same first-entry-wins rule as AddScenes, and a null array is simply skipped.
    /// </summary>
    private void AddResources(ResourcesData.Asset[] assets) {
        if (assets != null) {
            for (int i = 0; i < assets.Length; i++) {
                var asset = assets[i];
                if (!_localAssets.ContainsKey(asset.Id))
                    _localAssets.Add(asset.Id, asset);
                else {
                    Alsanor.Services.ErrorAnalytics.Log.Warning("ResourceManager.AssetAlreadyLoaded", "Asset is already loaded", new Dictionary<string, object>() { { "asset", asset.Id } });
                }
            }
        }
    }

    /// <summary>
    /// Same first-entry-wins rule as AddScenes; the array must be non-null, which InitLoadedAssets
    /// checks beforehand.
    /// </summary>
    private void AddStreamingAssets(ResourcesData.StreamingAsset[] assets) {
        for (int i = 0; i < assets.Length; i++) {
            var asset = assets[i];
            if (!_localStreamingAssets.ContainsKey(asset.Id))
                _localStreamingAssets.Add(asset.Id, asset);
            else
                Alsanor.Services.ErrorAnalytics.Log.Warning("ResourceManager.AssetAlreadyLoaded", "Streaming Asset is already loaded", new Dictionary<string, object>() { { "asset", asset.Id } });
        }
    }

    /// <summary>
    /// Loads the given asset, checks the in memory cache first 
    /// and otherwise loads it from the resources
    /// </summary>
    private T LoadAsset<T>(string file, bool persitentInCache) where T : Object {
        T resource = null;
        resource = GetFromCache<T>(file);
        // A miss falls back to Resources.Load, and the result is cached even when null. Since
        // GetFromCache treats a null value as a miss, a missing asset is retried and reported on
        // every call. AnalyzeInitialBuild runs only for fresh loads, not cache hits.
        if (resource == null) {
            resource = UnityEngine.Resources.Load<T>(file);
            CacheAsset<T>(file, resource, persitentInCache);
            AnalyzeInitialBuild(file);
        }

        if (resource == null)
            Alsanor.Services.ErrorAnalytics.Log.Error("ResourceManager.LoadAssetException", "Can't load asset because it doesn't exist", new Dictionary<string, object>() { { "path", file } });

        return resource;
    }


    /// <summary>
    /// Loads the given asset asynchronously, stores in memory cache
    /// </summary>
    /// <param name="file">File relative to the resources folder</param>
    /// <param name="onLoad">On load callback</param>
    /// <param name="reportErrorWhenMissing">If set to <c>true</c> report error when missing.</param>
    /// <param name="persitentInCache">If set to <c>true</c> will not be unloaded.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    private Coroutine LoadAssetAsync<T>(string file, Action<T> onLoad, bool reportErrorWhenMissing, bool persitentInCache) where T : Object {
        T resource;
        //Check if it has not been already cached
        resource = GetFromCache<T>(file);
        // A cache hit calls onLoad synchronously and returns null, so there is no coroutine for
        // the caller to wait on.
        if (resource != null) {
            onLoad.Invoke(resource);
            return null;
        }

        //check if the resource is not being loaded
        if (_loadingTasks.ContainsKey(file)) {
            _loadingTasks[file].Add(obj => onLoad(obj as T));
            return null;
        }

        //Check if the file is in the local resources manifest 
        if (_localAssets.ContainsKey(file)) {
            // The wrapper is registered before the coroutine starts, so requests arriving
            // meanwhile join the queue. Because the key exists, InvokeAll at the end runs the
            // queued wrappers and does not call onLoad a second time. The as cast hands onLoad
            // null when the object has another type.
            _loadingTasks.Add(file, new List<Action<Object>> { obj => onLoad(obj as T) });
            return StartCoroutine(LoadAssetAsyncEnum(file, onLoad, persitentInCache));
        } else if (Data.UsingAssetBundle) {
            // When bundles are in use, anything not in the base is looked up in the bundle
            // mapping; the id serves both as the asset name inside the bundle and as the InvokeAll
            // key.
            _loadingTasks.Add(file, new List<Action<Object>> { obj => onLoad(obj as T) });
            return LoadAssetFromBundle(file, file, onLoad, reportErrorWhenMissing, persitentInCache);
        } else {
            // Neither in the base nor bundled: onLoad receives null immediately and nothing is
            // queued.
            onLoad.Invoke(null);
            if (reportErrorWhenMissing)
                Alsanor.Services.ErrorAnalytics.Log.Error("ResourceManager.LoadAssetAsyncException", "Can't load asset async because it doesn't exist", new Dictionary<string, object>() { { "path", file } });
        }
        return null;
    }

    private IEnumerator LoadAssetAsyncEnum<T>(string file, Action<T> onLoad, bool persistentInCache) where T : Object {
        // Resources.LoadAsync runs in the background. The result is cached even when null, then
        // InvokeAll runs every callback queued under file, including the one LoadAssetAsync
        // registered.
        ResourceRequest loadOp = UnityEngine.Resources.LoadAsync<T>(file);
        yield return loadOp;
        T ass = loadOp.asset as T;
        CacheAsset(file, ass, persistentInCache);
        AnalyzeInitialBuild(file);
        InvokeAll(file, ass, onLoad);
    }

    /// <summary>
    /// Checks if an level load operation is in progress
    /// </summary>
    private bool IsUnityLoadingLevel() {
        // Pending asset and bundle loads count as well, since each queued key stays in
        // _loadingTasks until InvokeAll removes it; _loadingLevelCount covers bundle-backed scene
        // loads until their scene load ends.
        return _loadingLevelCount > 0 ||
            _loadingTasks.Count > 0 ||
            Application.isLoadingLevel;
    }


    /// <summary>
    /// Loads the given level, assumes the level to be a scene file located in the Resource folder
    /// </summary>
    private void LoadUnityLevel(string levelId) {
        // A non-additive load first unloads bundles and the transient cache. Base scenes load at
        // once; other scenes start a coroutine that loads the scene's bundle first, so this call
        // can return before the scene is loaded.
        UnloadAssets();
        if (CheckSceneCache(levelId)) {
            SceneManager.LoadScene(levelId);
        } else {
            LoadSceneFromAssetBundle(levelId, false);
        }
    }

    /// <summary>
    /// Loads the given level, assumes the level to be a scene file located in the Resource folder
    /// The scene is added to the first loaded scene
    /// </summary>
    private void LoadUnityLevelAdditive(string levelId) {
        // Additive loads keep the current bundles and caches in place.
        if (CheckSceneCache(levelId)) {
            SceneManager.LoadScene(levelId, LoadSceneMode.Additive);
        } else {
            LoadSceneFromAssetBundle(levelId, true);
        }
    }

    /// <summary>
    /// Both branches return something a coroutine can yield on: the AsyncOperation for base scenes,
    /// or the Coroutine that loads the bundle and then the scene.
    /// </summary>
    private YieldInstruction LoadUnityLevelAsync(string levelId) {
        UnloadAssets();
        if (CheckSceneCache(levelId)) {
            return SceneManager.LoadSceneAsync(levelId);
        } else {
            return LoadSceneFromAssetBundle(levelId, false);
        }
    }

    private YieldInstruction LoadUnityLevelAdditiveAsync(string levelId) {
        if (CheckSceneCache(levelId)) {
            return SceneManager.LoadSceneAsync(levelId, LoadSceneMode.Additive);
        } else {
            return LoadSceneFromAssetBundle(levelId, true);
        }
    }

    private bool CheckSceneCache(string levelId) {
        bool inBuild = false;
        ResourcesData.Scene scene;
        // True only for scenes in the base table; when build analysis is on, a hit also flags that
        // scene as required in the base.
        if (_localScenes.TryGetValue(levelId, out scene)) {
            inBuild = true;
            DebugLog.Info("Found level '{0}'.", levelId);
            if (Data.AnalyzeInitialBuild)
                scene.RequiredInBase = true;
        }
        return inBuild;
    }

    private void StreamVideoFile(string videoPath) {
        // Example: for 'Videos/intro.mp4' the lookup id is 'intro'. If it is a local streaming
        // asset the path is played as given; otherwise ResourceDownload.GetLocalUrl('intro')
        // followed by '.mp4' is played.
        string fileId = Path.GetFileNameWithoutExtension(videoPath);
        ResourcesData.StreamingAsset streaming;
        if (_localStreamingAssets.TryGetValue(fileId, out streaming)) {
            if (Data.AnalyzeInitialBuild)
                streaming.RequiredInBase = true;
            PlayLocalVideo(videoPath);
        } else {
            PlayLocalVideo(ResourceDownload.GetLocalUrl(fileId) + Path.GetExtension(videoPath));
        }
    }

    private void PlayLocalVideo(string url) {
        // Plays full screen over a black background and stops on user input.
        Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.CancelOnInput);
    }


    /// <summary>
    /// Resolve the bundle for a given asset 
    /// </summary>
    private List<string> ResolveBundle(string file) {
        // The result holds the hash of the bundle that contains the asset at index 0, followed by
        // its dependency hashes in mapping order. An unknown id, a null mapping or an empty id
        // gives an empty list and an error log.
        List<string> assets = new List<string>();
        if (!string.IsNullOrEmpty(file) && _assetBundles != null) {
            ParsedAssetsDependencies asset = null;
            if (_assetBundles.TryGetValue(file, out asset)) {
                assets.Add(asset.hash);
                assets.AddRange(asset.dependencies);
            } else
                Alsanor.Services.ErrorAnalytics.Log.Error("ResourceManager.ResolveBundleException", "No bundle for file", new Dictionary<string, object>() { { "path", file } });
        } else
            Alsanor.Services.ErrorAnalytics.Log.Error("ResourceManager.ResolveBundleException", "BundleManifest or file is null", new Dictionary<string, object>() { { "path", file } });

        return assets;
    }


    private Coroutine LoadAssetFromBundle<T>(string file, string assetName, Action<T> onLoad, bool reportErrorWhenMissing, bool persistentInCache) where T : Object {
        return StartCoroutine(LoadAssetFromBundleEnum(file, assetName, onLoad, reportErrorWhenMissing, persistentInCache));
    }

    private IEnumerator LoadAssetFromBundleEnum<T>(string file, string assetName, Action<T> onLoad, bool reportErrorWhenMissing, bool persistentInCache) where T : Object {
        // An empty or missing mapping means bundles are not available yet. The failure is then
        // always reported, and the callbacks queued under assetName, or onLoad directly when
        // nothing is queued, get null.
        if (_assetBundles != null && _assetBundles.Count > 0) {
            List<string> bundles = ResolveBundle(file);
            if (bundles != null && bundles.Count > 0) {
                int counter;
                // Loads all depending asset bundles first.
                if (bundles.Count > 1) {
                    // Dependencies are loaded one at a time from the last list entry down to index
                    // 1, each finished before the next starts. Example: for [A, D1, D2] it loads
                    // D2, then D1, and finally the leaf A below.
                    for (counter = bundles.Count - 1; counter > 0 ; counter--) {
                        var bundlePath  = GetAssetBundlePath(bundles[counter]);
                        bool finsihed = false;

                        Action<Object> myLoad = (Object b) =>  {
                            finsihed = true;
                        };
                        // A bundle path already in _loadingTasks is being fetched by another
                        // request, so this one only adds its callback and then polls the finished
                        // flag each frame; otherwise it starts the fetch itself and waits for it.
                        if (_loadingTasks.ContainsKey(bundlePath))
                            _loadingTasks[bundlePath].Add(myLoad);
                        else {
                            _loadingTasks.Add(bundlePath, new List<Action<Object>> { myLoad });
                            yield return LoadAssetBundleFromCacheOrDownload(bundlePath, 0, myLoad);
                        } 
                        while (!finsihed) {
                            yield return null;
                        }                
                    }
                }

                // Loads the leaf asset
                string assetBundlePath = GetAssetBundlePath(bundles[0]);
                // Runs once the leaf bundle is available, with three outcomes. A named asset is
                // loaded from the bundle asynchronously. A null name with T as AssetBundle hands
                // the bundle itself to onLoad, which is how scene loads preload their bundle.
                // Anything else, such as a failed download for a named asset, reports null to
                // everyone waiting on assetName.
                Action<Object> onBundleLoaded = (Object bundle) =>  {
                    if (bundle != null && !string.IsNullOrEmpty(assetName)) {
                        LoadFromBundle<T>(bundle as AssetBundle, assetName, onLoad, persistentInCache);
                    } else if (assetName == null && typeof(T) == typeof(AssetBundle)) {
                        // Passing a null id skips the queue lookup, so only this request's onLoad
                        // runs.
                        InvokeAll<T>(null, bundle as T, onLoad);
                    }
                    else {
                        if (reportErrorWhenMissing) {
                            Alsanor.Services.ErrorAnalytics.Log.Error("ResourceManager.LoadAssetFromBundleEnumException", "Asset bundle doesn't exist", new Dictionary<string, object>() { { "bundleName", bundles[0] } });
                            FailAssetBundle();
                        }
                        InvokeAll<T>(assetName, null, onLoad);
                    }
                };

                // Same join-or-start rule as for the dependencies, keyed by the leaf bundle's
                // path.
                if (_loadingTasks.ContainsKey(assetBundlePath))
                    _loadingTasks[assetBundlePath].Add(onBundleLoaded);
                else {
                    _loadingTasks.Add(assetBundlePath, new List<Action<Object>> { onBundleLoaded });
                    yield return LoadAssetBundleFromCacheOrDownload(assetBundlePath, 0, onBundleLoaded);
                } 
            } else {
                if (reportErrorWhenMissing) {
                    Alsanor.Services.ErrorAnalytics.Log.Error("ResourceManager.LoadAssetFromBundleEnumException", "Asset bundle dependency can't be resolved", new Dictionary<string, object>() { { "assetName", assetName } });
                    FailAssetBundle();
                }
                InvokeAll<T>(assetName, null, onLoad);
            }
        } else {
            Alsanor.Services.ErrorAnalytics.Log.Error("ResourceManager.LoadAssetFromBundleEnumException", "Asset bundles are not yet downloaded!");
            FailAssetBundle();
            InvokeAll<T>(assetName, null, onLoad);
        }

        
    }

    private void FailAssetBundle()
    {
        // The event is static, so subscribers are reached whichever instance fails; with no
        // subscribers nothing happens.
        if (OnAssetBundleNotDownloaded != null)
            OnAssetBundleNotDownloaded();
    }

    private Coroutine LoadFromBundle<T> (AssetBundle bundle, string assetName, Action<T> onLoad, bool persistentInCache ) where T :Object {
        return StartCoroutine(LoadFromBundleEnum<T> (bundle, assetName, onLoad, persistentInCache));
    }

    
    private IEnumerator LoadFromBundleEnum<T>(AssetBundle bundle, string assetName, Action<T> onLoad, bool persistentInCache) where T : Object {
        // The asset is looked up inside the bundle by its file name without directory or
        // extension, e.g. 'Characters/Hero.prefab' becomes 'Hero'. The cache and the InvokeAll key
        // keep the full id. Only a found asset is cached, so a miss is retried from the bundle on
        // the next request.
        AssetBundleRequest asyncLoad = bundle.LoadAssetAsync<T>(Path.GetFileNameWithoutExtension(assetName));
        yield return asyncLoad;
        T asset = null;
        if (asyncLoad != null && asyncLoad.asset != null) {
            asset = asyncLoad.asset as T;
            CacheAsset<T>(assetName, asset, persistentInCache);
        } else {
            Alsanor.Services.ErrorAnalytics.Log.Error("ResourceManager.LoadFromBundleEnumException", "Asset can't be found in bundle", new Dictionary<string, object>() { { "assetName", assetName } });
            DebugLog.Info("Failed to load asset: {0}",assetName);
        }
        InvokeAll<T>(assetName, asset, onLoad);
    }

    private Coroutine LoadAssetBundleFromCacheOrDownload(string file, int version, Action<Object> onLoad) {
        return StartCoroutine(LoadAssetBundleFromCacheOrDownloadEnum(file, version, onLoad));
    }

    private IEnumerator LoadAssetBundleFromCacheOrDownloadEnum(string file, int version, Action<Object> onLoad) {
        AssetBundle loadedAsset = null;
        // Three sources, tried in order: a bundle already downloaded under this exact path, the
        // shared shader bundle, or a fresh download.
        if (_loadedAssetBundles.ContainsKey(file))
        {
          loadedAsset = _loadedAssetBundles[file];
        }
        else if (file.Contains(_assetBundles[SHADER_BUNDLE].hash) || file.Contains(SHADER_BUNDLE))
        {
            // Any path containing the shader bundle's hash or name gets _shadersBundle, after
            // waiting while its download is still running; this branch needs SHADER_BUNDLE in the
            // mapping.
            while (_shadersBundleLoading)
                yield return null;
            DebugLog.Debug("Returning shader dependencie for file '{0}'", file);
            loadedAsset = _shadersBundle;
        }
        else
        {
            using (WWW request = WWW.LoadFromCacheOrDownload(file, version))
            {
                yield return request;
                // A failed download is not recorded, so the next request for the path tries again.
                // In both cases every callback queued under the path is called, with null on
                // failure.
                if (!string.IsNullOrEmpty(request.error))
                {
                    ReportWwwError("ResourceManager.LoadAssetBundleFromCacheEnumException", "Asset bundle can't be loaded", file, version, request.error);
                }
                else
                {
                    loadedAsset = request.assetBundle;
                    _loadedAssetBundles.Add(file, loadedAsset);
                }
            }
        }
        InvokeAll<Object>(file, loadedAsset, onLoad);
    }

    private void ReportWwwError(string exception, string message, string filePath, int version, string requestError) {
        Alsanor.Services.ErrorAnalytics.Log.Error(exception, message, new Dictionary<string, object>() { { "file", filePath }, { "version", version }, { "error", requestError } });
    }

    private void InvokeAll<T>( string fileId, T asset, Action<T> singleLoad ) where T : Object {
        
        // Queued callbacks take precedence. When fileId is registered, all of them run in order
        // and the key is removed, so a later request starts a fresh load. singleLoad is then not
        // called separately, since in this class's callers the requester's own callback is already
        // in that queue. With a null or unregistered id only singleLoad runs.
        if (fileId != null && _loadingTasks.ContainsKey(fileId)) {
            var invoked = _loadingTasks[fileId];
            for (int i = 0; i < invoked.Count; i++) {
                invoked[i].Invoke(asset);
            }
            invoked.Clear();
            _loadingTasks.Remove(fileId);
        } else if (singleLoad != null) {
            singleLoad.Invoke(asset);
        }
    }

    /// <summary>
    /// Gets asset from Cache or null
    /// </summary>
    private T GetFromCache<T>(string file) where T : Object {
        Object resource = null;
        // The persistent cache is checked first, so an id cached in both returns the persistent
        // object; the as cast turns a type mismatch or a stored null into a miss.
        if (!_persistentResources.TryGetValue(file, out resource))
            _resources.TryGetValue(file, out resource);

        return resource as T;
    }

    /// <summary>
    /// It caches assets either in the in memory or persistent cache
    /// </summary>
    private void CacheAsset<T>(string file, T asset, bool persistent) where T : Object {
        // Indexer assignment overwrites any earlier entry for the id instead of throwing on
        // duplicates, and the same id can end up in both caches.
        if (persistent) {
            _persistentResources[file] = asset;
        } else {
            _resources[file] = asset;
        }
    }

    private Coroutine LoadSceneFromAssetBundle(string levelId, bool additive) {
        return StartCoroutine(LoadSceneFromAssetBundleEnum(levelId, additive));
    }

    private IEnumerator LoadSceneFromAssetBundleEnum(string levelId, bool additive) {
        // _loadingLevelCount stays raised for the whole run, so IsLoadingLevel reports true. The
        // bundle load passes a null asset name and a no-op callback and reports missing bundles.
        // The scene is loaded only when a mapping exists; with none, the failure has already been
        // reported and the count just drops back.
        _loadingLevelCount++;
        yield return LoadAssetFromBundle<AssetBundle>(levelId, null, (dontcare) => { }, true, true);
        // assets are preloaded - i.e. they are in the cache of Unity.
        if (_assetBundles != null && _assetBundles.Count > 0) {
            if (additive) {
                yield return SceneManager.LoadSceneAsync(levelId, LoadSceneMode.Additive);
            } else {
                yield return SceneManager.LoadSceneAsync(levelId);
            }
        }
        _loadingLevelCount--;
    }

    /// <summary>
    /// Preloads an asset
    /// </summary>
    private void PreloadAsset(string assetId, bool reportErrorWhenMissing, bool persistent, Action<Object> onPreloaded) {
        Object ass = GetFromCache<Object>(assetId);
        // A no-op callback is substituted because LoadAssetAsync invokes onLoad without a null
        // check; on a cache hit the callback, if any, runs immediately.
        if (ass == null) { // asset is not cached - preload it from disk
            if (onPreloaded == null)
                onPreloaded = dontCare => { };

            LoadAssetAsync<Object>(assetId, onPreloaded, reportErrorWhenMissing, persistent);
        } else if (onPreloaded != null) {
            onPreloaded.Invoke(ass);
        }

    }

    /// <summary>
    /// Preloads the asset package.
    /// </summary>
    /// <param name="packageId">Package identifier.</param>
    private void PreloadPackageAssets(string packageId, bool reportErrorWhenMissing, bool persistentInCache) {
        // Works only once DataStructure has loaded the data structure, and an unknown package id
        // does nothing. Each dependency is preloaded independently, with no completion callback.
        if (_dataStructureInstance != null && _dataStructureInstance.Packages != null) {
            var package = Array.Find(_dataStructureInstance.Packages, p => p.PackageId == packageId);
            if (package != null) {
                for (int i = 0; i < package.Dependencies.Length; i++) {
                    PreloadAsset(package.Dependencies[i], reportErrorWhenMissing, persistentInCache, null);
                }
            }
        }
    }

    /// <summary>
    /// Gets the asset bundle names for a specific package.
    /// </summary>
    /// <returns>The package bundle names.</returns>
    /// <param name="packageId">Package identifier.</param>
    private string[] GetPackageBundleNames(string packageId) {
        return null;
    }

    [System.Diagnostics.Conditional("LOG_TRACE")]
    private void LogTrace(string log, params object[] arg0) {
        DebugLog.Info(log, arg0);
    }
    #endregion

    #region editor

    private RuntimePlatform GetPlatform() {
        return Application.platform;
    }

	
	/// <summary>
	/// Gets the platform path.
	/// </summary>
	/// <returns>The platform path.</returns>
    private string GetPlatformPath() {
        RuntimePlatform currentPlatform = GetPlatform();

        // Matches the running platform's RuntimePlatform integer value against the entries in
        // Data; with no match the path is 'unknown'.
        ResourcesData.SupportedPlatform supported = Array.Find<ResourcesData.SupportedPlatform>(Data.SupportedPlatforms, sp => sp.RuntimePlatform == ((int)currentPlatform));
        if (supported == null) {
            return "unknown";
        }
        return supported.Path;
    }


		/// <summary>
		/// Analyzes the initial build. This method will log 
		/// whether a loaded asset is required in the build.
		/// </summary>
		/// <param name="file">File.</param>
    private void AnalyzeInitialBuild(string file) {
        // Runs only when build analysis is enabled in Data. It flags a base table entry as
        // required and warns for ids the table lacks, such as one that LoadAsset found in
        // Resources without its being listed in Data.
        if (Data.AnalyzeInitialBuild) {
            if (_localAssets.ContainsKey(file)) {
                ResourcesData.Asset localAsset = _localAssets[file];
                localAsset.RequiredInBase = true;
                DebugLog.Info("Asset '{0}' is required in base", localAsset.Id);
            } else {
                DebugLog.Warning("Asset '{0}' is not in asset Data, please refresh the data", file);
            }
        }
    }
		#endregion

    #region other
    /// <summary>
    /// Chooses between mock-folder file URLs and ResourceDownload URLs in GetAssetBundlePath; it
    /// returns false, so bundle paths come from ResourceDownload.
    /// </summary>
    private bool UseLocalAssetBundles {
        get {
            return false;
        }
    }  
    #endregion
}
