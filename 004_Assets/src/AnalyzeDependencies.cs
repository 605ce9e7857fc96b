using System;
using UnityEngine;


/// <summary>
/// Analyze data serializable.
/// </summary>
[Serializable]
public class AnalyzeDependencies
{
	public ResourcesData.BaseAsset[] BaseDependencies;
	public ResourcesData.BaseAsset[] AssetBundlesDependencies;
	//matching bundle names with list of dependencies and conflicts
	public ResourcesData.AssetBundle []BundleNames;
	public ResourcesData.BaseAsset []Conflicts;
}

/// <summary>
/// Asset for the dependency analysis result, tied to the resources data object it was run against.
/// </summary>
[Serializable]
public class AnalyzeDependenciesDataObj : ScriptableObject
{
	/// <summary>
	/// Hidden from the Inspector, so only code can toggle it.
	/// </summary>
	[HideInInspector]
     public bool ShowAllConflicts;
     /// <summary>
     /// The use a particular data object
     /// </summary>
     public ResourcesDataObj Data;

     /// <summary>
     /// Raw data
     /// </summary>
     public AnalyzeDependencies Analyzis;
}
