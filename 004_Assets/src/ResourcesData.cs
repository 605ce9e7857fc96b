using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Resources data class to be serialized
/// </summary>
[Serializable]
public class ResourcesData
{
	/// <summary>
	/// The time stamp.
	/// </summary>
	public string TimeStamp;

	/// <summary>
	/// Analyzes the initial build dependencies.
	/// </summary>
	public bool AnalyzeInitialBuild;
	
	/// <summary>
	/// HideInInspector only hides these fields in the Inspector. They are still serialized.
	/// </summary>
	[HideInInspector]
	public bool UsingAssetBundle;
	
	/// <summary>
	/// The index of the build target in the build target enum.
	/// </summary>
	[HideInInspector]
	public int BuildTarget;
	[HideInInspector]
	public bool DeleteBundleNames;
	/// <summary>
	/// The use local assets or from bundles.
	/// </summary>
	[HideInInspector]
	public int AssetBundleSources;
	
	/// <summary>
	/// Should the data split dependencies.
	/// </summary>
	[HideInInspector]
	public bool SplitDependencies;
	[HideInInspector]
	public string FilteredAsset;
	
	/// <summary>
	/// Search base files first.
	/// </summary>
	[HideInInspector]
	public bool SearchBaseFirst;
	
	/// <summary>
	/// Scene data
	/// </summary>
	public Scene[] Scenes;

	/// <summary>
	/// The pending scenes.
	/// </summary>
	public Scene[] PendingScenesBundles;
	

	/// <summary>
	/// The resources assets
	/// </summary>
	public Asset[] ResourcesAssets;
	/// <summary>
	/// Resource assets separated into bundles
	/// </summary>
	public Asset[] PendingAssetBundles;
	

	/// <summary>
	/// Streaming asset data.
	/// </summary>
	public StreamingAsset[] StreamingAssets;
	/// <summary>
	/// The pending streaming asset bundles.
	/// </summary>
	public StreamingAsset[] PendingStreamingAssetBundles;
	

	/// <summary>
	/// The supported platforms.
	/// </summary>
	public SupportedPlatform[] SupportedPlatforms;


	/// <summary>
	/// The data for each asset bundle
	/// </summary>
	public AssetBundle[] AssetBundles;
	
	/// <summary>
	/// Resets to an empty array rather than null, so code iterating AssetBundles after Clean needs
	/// no null check.
	/// </summary>
	public void Clean()
	{
		FilteredAsset = null;
		AssetBundles = new AssetBundle[0];
	}
	
	/// <summary>
	/// The Basem class for asset bundles
	/// </summary>
	[Serializable]
	public class BaseAsset
	{
		public string Id;
		public string Path;
		public bool RequiredInBase;

		/// <summary>
		/// Equal when Id and Path both match. RequiredInBase and the subclass type are not
		/// compared. The receiver's Id and Path must be non-null, or Equals throws.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(obj is BaseAsset)
			{
				var other =  obj as BaseAsset;
				return Id.Equals(other.Id) && Path.Equals(other.Path);
			}
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Asset class
	/// </summary>
	[Serializable]
	public class Asset : BaseAsset
	{
		/// <summary>
		/// A private field without SerializeField, so Unity does not serialize it. It reads false
		/// again after the data is reloaded.
		/// </summary>
		private bool _needDelete = false;

		public void SetNeedToDelete(bool needTo)
		{
			_needDelete = needTo;
		}

		public bool GetNeedToDelete()
		{
			return _needDelete;
		}
	}


	/// <summary>
	/// Streaming asset class.
	/// </summary>
	[Serializable]
	public class StreamingAsset : Asset
	{
		
	}

	/// <summary>
	/// Scene class.
	/// </summary>
	[Serializable]
	public class Scene : BaseAsset
	{
		
	}
	
	/// <summary>
	/// Asset bundle data.
	/// </summary>
	[Serializable]
	public class AssetBundle
	{
		/// <summary>
		/// main asset id or name related to this bundle
		/// </summary>
		public string AssetId;
		/// <summary>
		/// Recreates the MD5 since last time we pushed
		/// </summary>
		public string GenerationMd5;
	}

	/// <summary>
	/// Supported platform data.
	/// </summary>
	[Serializable]
	public class SupportedPlatform
	{
		/// <summary>
		/// The index to a build target.
		/// </summary>
		public int BuildTarget;
		/// <summary>
		/// The index to a runtime platform.
		/// </summary>
		public int RuntimePlatform;
		public string Path;
	}
}

public class ResourcesDataObj : ScriptableObject
{
	/// <summary>
	/// gameResources - serializable
	/// /StreamingAssets/version/GameResources.json
	/// </summary>
	public ResourcesData Data;
}
