/*
 * Two parallel serializable trees describe visual swaps for each battle, grouped by continent. One
 * tree holds direct Unity Material and GameObject references. The other has the same layout but
 * uses string pairs for both material and prop swaps. A ScriptableObject wraps the reference-based
 * tree so it can be saved as an asset.
 */
using System;
using UnityEngine;

[Serializable]
public class EditorBattleVisualConfig
{
	[Serializable]
	public class MaterialSwap
	{
		public Material Source;
		public Material Replacement;
	}

	[Serializable]
	public class GameObjectSwap
	{
		public GameObject Source;
		public GameObject Replacement;
	}

	[Serializable]
	public class BattleConfig
	{
		public string BattleId;
		public MaterialSwap[] Swaps;
		public GameObjectSwap[] PropSwaps;
	}

	[Serializable]
	public class WorldMapContinent
	{
		public string Id;
		public BattleConfig[] Battles;
	}

	/// <summary>
	/// Continents are found by Id, and battles within a continent by BattleId.
	/// </summary>
	public WorldMapContinent[] Continents;
}

[Serializable]
public class BattleVisualConfig
{
	[Serializable]
	public class MaterialSwap
	{
		public string Source;
		public string Replacement;
	}

	[Serializable]
	public class BattleConfig
	{
		public string BattleId;
		public MaterialSwap[] Swaps;
		public MaterialSwap[] PropSwaps;
	}

	[Serializable]
	public class WorldMapContinent
	{
		public string Id;
		public BattleConfig[] Battles;
	}

	public WorldMapContinent[] Continents;
}

public class BattleVisualConfigObject : ScriptableObject
{
	public EditorBattleVisualConfig BattleVisual;
}
