/*
 * Declares download-progress callbacks and a factory that creates HeroUIWidget instances under
 * Unity transforms.
 */
using UnityEngine;

namespace HeroUI.Download
{
    public delegate void NetworkChanged(bool isDownloadingNow);

    /// <summary>
    /// Reports progress both as asset counts and as byte counts. All four are int, so byte totals
    /// are bounded by the int range.
    /// </summary>
    public delegate void AssetsChanged(int downloaded, int total, int bytesDownloaded, int bytesTotal);
}

namespace HeroUI 
{
    public interface IUnityResourceInstantiator
    {
        /// <summary>
        /// Instances come either from an explicit resource path or, through GetInstance without a
        /// path, from the type T alone. Overloads add a parent, a local position, a name or
        /// anchoring to the parent.
        /// </summary>
        T CreateInstanceFromPath<T>(string path) where T : HeroUIWidget;
        T CreateInstanceFromPath<T>(string path, Transform parent) where T : HeroUIWidget;
        T CreateInstanceFromPath<T>(string path, Transform parent, Vector3 localPosition) where T : HeroUIWidget;

        T GetInstance<T>() where T : HeroUIWidget;
        T GetInstance<T>(Transform parent) where T : HeroUIWidget;
        T GetInstance<T>(Transform parent, string name) where T : HeroUIWidget;
        T GetInstance<T>(Transform parent, Vector3 localPosition) where T : HeroUIWidget;
        T GetInstance<T>(Transform parent, Vector3 localPosition, string name) where T : HeroUIWidget;
        T GetInstance<T>(Transform parent, Vector3 localPosition, bool anchorToParent) where T : HeroUIWidget;
    }
}
