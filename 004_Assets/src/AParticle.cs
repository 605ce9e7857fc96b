using System;
using UnityEngine;

// A particle effect loaded by name from Resources and shown at a pivot; OnFinish when it has played.
public abstract class AParticle
{
    protected readonly string _name;
    protected GameObject _instance;

    public event Action<AParticle> OnFinish;

    protected AParticle(string name)
    {
        _name = name;
    }

    protected abstract string Path { get; }

    public string GetName()
    {
        return _name;
    }

    public void Load(GameObject pivot)
    {
        // Always attached, so the particle follows the pivot.
        Load(pivot.transform, true);
    }

    // attached: the particle stays under the parent (follows it); otherwise it is placed at the parent's position.
    public void Load(Transform parent, bool attached)
    {
        var prefab = Resources.Load<GameObject>(Path);
        // A missing prefab still yields an empty GameObject named after the particle, so _instance
        // is set after every Load.
        _instance = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(_name);
        _instance.transform.parent = parent;
        // The position is set before detaching. Assigning transform.parent keeps the world
        // position, so a detached particle stays where the parent was.
        _instance.transform.localPosition = Vector3.zero;
        if (!attached)
        {
            _instance.transform.parent = null;
        }
        // The hook runs after placement, whether attached or not.
        OnLoaded();
    }

    protected virtual void OnLoaded()
    {
    }

    public virtual void Play()
    {
        // Does nothing before Load or after Destroy.
        if (_instance != null)
        {
            _instance.SetActive(true);
        }
    }

    public void Free()
    {
        // Same as Destroy.
        Destroy();
    }

    public void Destroy()
    {
        if (_instance != null)
        {
            UnityEngine.Object.Destroy(_instance);
            // Cleared so that Play and a second Destroy do nothing.
            _instance = null;
        }
    }

    protected void Finish()
    {
        // With no subscribers nothing happens.
        if (OnFinish != null)
        {
            OnFinish(this);
        }
    }
}
