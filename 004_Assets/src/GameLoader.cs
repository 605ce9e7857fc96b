/*
 * Init makes a subclass the game flow's current loader. RegisterOnFinishedLoading runs a callback
 * at once when _finishedLoading is set, and otherwise queues it on _onFinishedLoading. Destroy
 * drops any queued callbacks. The static helpers instantiate a prefab or a resource, keep the
 * prefab's name, and log and return null when the source is missing.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads a module's scene content (the world map, ...); GameFlowManager finds it in the loaded scene, waits for it
/// to finish loading, and unloads and destroys it when it leaves the module. Also instantiates prefabs for the views.
/// </summary>
public abstract class GameLoader : MonoBehaviour
{
    protected bool _finishedLoading;

    protected Action _onFinishedLoading;

    public virtual void Init()
    {
        GameFlowManager._GameLoader = this;
    }

    public virtual void Unload()
    {
    }

    public virtual void Destroy()
    {
        _onFinishedLoading = null;
    }

    public virtual void OnApplicationPause()
    {
    }

    /// <summary>
    /// This is Unity's pause message. Only pausing, not resuming, is passed on to the overridable
    /// hook with no parameters.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            OnApplicationPause();
        }
    }

    /// <summary>
    /// A callback added after loading runs synchronously inside this call. Earlier ones wait in the
    /// multicast delegate.
    /// </summary>
    public void RegisterOnFinishedLoading(Action onFinishedLoading)
    {
        if (_finishedLoading)
        {
            onFinishedLoading();
        }
        else
        {
            _onFinishedLoading += onFinishedLoading;
        }
    }

    public static GameObject InstantiatePrefab(GameObject prefab)
    {
        if (prefab == null)
        {
            DebugLog.Error("GameLoader.InstantiatePrefab: no prefab given");
            return null;
        }
        var instance = Object.Instantiate(prefab);
        // This replaces Unity's default "(Clone)" suffix, so the instance carries the prefab's own
        // name.
        instance.name = prefab.name;
        return instance;
    }

    public static T InstantiatePrefab<T>(GameObject prefab) where T : Component
    {
        var instance = InstantiatePrefab(prefab);
        // Returns null when the prefab is missing or when the instance has no component T.
        return instance != null ? instance.GetComponent<T>() : null;
    }

    public static T InstantiatePrefab<T>(GameObject prefab, Transform parent) where T : Component
    {
        var instance = InstantiatePrefab<T>(prefab);
        if (instance != null)
        {
            // Passing false for worldPositionStays keeps the prefab's local transform relative to
            // the new parent, instead of its world placement.
            instance.transform.SetParent(parent, false);
        }
        return instance;
    }

    public static GameObject InstantiatePrefabAt(GameObject prefab, Vector3 localPosition, Transform parent, string name = null)
    {
        var instance = InstantiatePrefab(prefab);
        if (instance != null)
        {
            instance.transform.SetParent(parent, false);
            instance.transform.localPosition = localPosition;
            if (!string.IsNullOrEmpty(name))
            {
                instance.name = name;
            }
        }
        return instance;
    }

    public static Object InstantiateResource(string path)
    {
        var resource = ResourcesManager.Instance.Load(path);
        if (resource == null)
        {
            DebugLog.Error("GameLoader.InstantiateResource: cannot load '{0}'", path);
            return null;
        }
        return Object.Instantiate(resource);
    }
}
