/*
 * Serializable world-map configuration grouped by continent. For each asset it lists one material
 * per state: reachable or unreachable, with or without a mission, plus a boss mission. A
 * ScriptableObject holds it as an asset.
 */
using UnityEngine;
using System;

[Serializable]
public class WorldMapVisualConfig
{
	[Serializable]
	public class WorldMapAsset
	{
		public string Id;
		public Material ReachableMissionMaterial;
		public Material UnreachableNoMissionMaterial;
		public Material ReachableNoMissionMaterial;
		public Material UnreachableMissionMaterial;
		public Material BossMissionMaterial;
	}

	[Serializable]
	public class WorldMapContinent
	{
		public string Id;
		public WorldMapAsset[] Assets;
	}

	public WorldMapContinent[] Continents;
}

/// <summary>
/// ScriptableObject instance of <see cref="WorldMapVisualConfig"/>
/// </summary>
public class WorldMapVisualConfigObject : ScriptableObject
{
	public WorldMapVisualConfig Config;
}
