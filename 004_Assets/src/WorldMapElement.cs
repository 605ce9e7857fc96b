/*
 * Base for anything placed on a world-map shire. It links itself to the shire view, loads and
 * instantiates an indicator prefab from the path a subclass supplies, lets the subclass adjust the
 * result, and can dim the indicator's materials when it is unreachable. CreateIndicator must run
 * before Play or ChangeIndicatorReachability, because both read the stored _indicator.
 */
using System;
using UnityEngine;

public abstract class WorldMapElement : System.IDisposable
{
    protected WorldMap.ShireView _shire;
    /// <summary>
    /// Set by CreateGameObjectIndicator to the latest instance created.
    /// </summary>
    public GameObject _indicator;

    public WorldMapElement(WorldMap.ShireView shire)
    {
        this._shire = shire;
        // The shire view points back to its element; constructing another element for the same
        // view replaces the link.
        shire.element = this;
    }

    public WorldMap.ShireView ShireView
    {
        get
        {
            return _shire;
        }
    }

    public GameObject CreateIndicator()
    {
        var indicatorPath = GetIndicatorPath();
        GameObject indicatorGo = null;

        // An empty path skips creation and returns null.
        if (indicatorPath != string.Empty)
        {
            indicatorGo = CreateGameObjectIndicator(indicatorPath);
            // ProcessIndicator may swap the object or return null, but _indicator keeps the
            // instance created here.
            indicatorGo = ProcessIndicator(indicatorGo);
        }

        return indicatorGo;
    }

    protected abstract string GetIndicatorPath();

    public void Play()
    {
        var animator = _indicator.GetComponent<Animator>();
        if (animator != null)
        {
            animator.Play("Token_Drop");
        }
    }

    protected virtual GameObject ProcessIndicator(GameObject indicator)
    {
        return indicator;
    }

    private GameObject CreateGameObjectIndicator(string indicatorPath)
    {
        var indicatorObject = ResourcesManager.Instance.Load(indicatorPath) as GameObject;
        var indicatorGo = GameObject.Instantiate(indicatorObject) as GameObject;

        _indicator = indicatorGo;

        return indicatorGo;
    }

    protected void ChangeIndicatorReachability(bool enable)
    {
      foreach (var item in _indicator.GetComponentsInChildren<SkinnedMeshRenderer>())
      {
          ChangeMaterials(enable, item);
      }
      foreach (var item in _indicator.GetComponentsInChildren<MeshRenderer>())
      {
          ChangeMaterials(enable, item);
      }
    }

    private void ChangeMaterials(bool enable, Renderer renderer)
    {
        // Renderer.materials yields per-renderer material instances, so other objects sharing the
        // material are not changed.
        foreach (var material in renderer.materials)
        {
            // Reachable gives _lumin 0 and _lightContrib 1; unreachable gives _lumin 1 and
            // _lightContrib 0.2.
            material.SetFloat("_lumin", enable ? 0.0f : 1.0f);
            material.SetFloat("_lightContrib", enable ? 1.0f : 0.2f);
        }
    }

    /// <summary>
    /// Does nothing by default; subclasses override it to release what they hold.
    /// </summary>
    public virtual void Dispose()
    {
    }
}
