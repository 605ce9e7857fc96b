using System;
using UnityEngine;

/// <summary>
/// Resources data class to be serialized
/// </summary>
[Serializable]
public class ResourcesBundle
{
    /// <summary>
    /// Used Only if unsing bundles
    /// </summary>
    public ResourcesData GameResourcesData;
    

    /// <summary>
    /// The read only reference for assetbundles
    /// </summary>
    public ParsedAssets AssetBundleRef;
}
