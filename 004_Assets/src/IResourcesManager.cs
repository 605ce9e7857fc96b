/*
 * Declares one entry point for assets and scenes: setting up bundles from JSON data, asking where
 * an asset lives, filling a cache by preloading, loading synchronously or through coroutines, and
 * loading scenes singly, additively or asynchronously.
 */
using System;

using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads assets and levels from the base or from asset bundles.
/// </summary>
public interface IResourcesManager
{
    void InitAssetBundleLoadingFromJson(ResourcesBundle bundleData);

    ResourcesData Data { get; }

    bool UseLocalBundles { get; }

    string GetMockAssetBundleFolder();

    string GetPlatform();

    void ClearCache();

    void UnLoad();

    bool IsAssetInBase(string file);

    bool IsAssetInBundle(string file);

    bool IsAssetAnywhere(string file);

    string FindAssetFromList(string[] filesToCheck);

    string[] GetCachedAssetNames(bool persistent);

    bool IsCached(string assetId);

    void Preload(string assetId, bool reportErrorWhenMissing = true, bool persistent = false, Action<Object> onPreloaded = null);

    void PreloadPackage(string packageId, bool reportErrorWhenMissing, bool persistentInCache);

    void SetSceneActive(string levelId);

    string[] GetPackageBundles(string packageId);

    Object Load(string file);

    T Load<T>(string file) where T : Object;

    /// <summary>
    /// The returned Coroutine lets a caller yield until loading ends; the asset itself arrives
    /// through onLoad.
    /// </summary>
    Coroutine LoadAsync(string file, Action<Object> onLoad, bool reportErrorWhenMissing = true, bool persistentCache = false);

    Coroutine LoadAsync<T>(string file, Action<T> onLoad, bool reportErrorWhenMissing = true, bool persistentCache = false) where T : Object;

    bool IsStreaminAssetAvailable(string fileId);

    void StreamVideo(string videoId);

    bool IsLevelAvailable(string levelId);

    bool IsLoadingLevel();

    void LoadLevel(string levelId);

    void LoadLevelAdditive(string levelId);

    /// <summary>
    /// The returned YieldInstruction lets a coroutine wait until the scene has loaded.
    /// </summary>
    YieldInstruction LoadLevelAsync(string levelId);

    YieldInstruction LoadLevelAdditiveAsync(string levelId);

    bool IsSceneFinishLoading(string levelId);
}
