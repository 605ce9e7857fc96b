/*
 * Swaps materials and prop paths on battle environments, using a per-continent, per-battle table
 * read from a JSON text resource. A single instance registers itself in Awake. The config is
 * parsed with LitJSON on first access and then cached. LookForSwap indexes every material slot
 * under a root object by material name and replaces matching slots as replacement materials finish
 * loading. TryFindPropReplacement returns a replacement path for a prop type.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Alsanor.LitJSON;

/// <summary>
/// For dynamic texture swapping in environment objects depending on the battle.
/// </summary>
public class MaterialSwitcher : MonoBehaviour
{
	/// <summary>
	/// Records one material slot: the renderer and the position in its material array to overwrite.
	/// </summary>
	public class SwapInstruction {
		public Renderer Rend;
		public int MaterialIndex;
	}
	
	private const string CONFIG_DATA_JSON = "BattleVisualConfig.json";
	
	private BattleVisualConfig _config = null;

	public static MaterialSwitcher Instance { get; private set; }

	/// <summary>
	/// Loads and parses the config on first read. If the resource is missing, the field stays null,
	/// so each later read tries again and logs the error again.
	/// </summary>
	public BattleVisualConfig BattleConfig {
		get {
			if(_config == null) {
				TextAsset config = Resources.Load<TextAsset>(CONFIG_DATA_JSON);
				if(config != null){
					_config = JsonMapper.ToObject<BattleVisualConfig>(config.text);
				}else{
					DebugLog.Error("File '{0}' does not exist!", CONFIG_DATA_JSON);
				}	
			}
			return _config;
		}
	}


	/// <summary>
	/// Every slot is indexed before any load starts, because each load callback looks up its swap's
	/// Source in this dictionary. A material name used in several renderers or slots maps to all of
	/// them, and the swap replaces each one.
	/// </summary>
	public void LookForSwap(string world, string battleId, GameObject rootObject) {
		if(BattleConfig != null && BattleConfig.Continents != null){

			BattleVisualConfig.WorldMapContinent worldMapContinent = Array.Find(BattleConfig.Continents, c => c.Id == world);
			 if(worldMapContinent != null) {

				BattleVisualConfig.BattleConfig battle = Array.Find(worldMapContinent.Battles, b => b.BattleId == battleId);
				if(battle != null && battle.Swaps != null) {
					// grab all renderers of the hierarchy
					Dictionary<string, List<SwapInstruction>> matDict = new Dictionary<string, List<SwapInstruction>>();
					Renderer[] rends = rootObject.GetComponentsInChildren<Renderer>();
					for(int r = 0; r < rends.Length; r++) {
						List<SwapInstruction> refList = null;
						for(int m = 0; m < rends[r].sharedMaterials.Length; m++) {
							string matName = rends[r].sharedMaterials[m].name;
							SwapInstruction newInst = new SwapInstruction { Rend = rends[r], MaterialIndex = m };

							if(matDict.TryGetValue(matName, out refList)) {
								refList.Add(newInst);
							} else {
								matDict.Add(matName, new List<SwapInstruction>{ newInst });
							}
						}
					}

					// load new materials
					for(int i = 0; i < battle.Swaps.Length; ++i) {
						int index = i;	// copy for the lambda
						ResourcesManager.Instance.LoadAsync<Material>(battle.Swaps[index].Replacement, loadedMat => {
							List<SwapInstruction> instructions = null;
							if(loadedMat != null && matDict.TryGetValue(battle.Swaps[index].Source, out instructions)) {
								for(int x = 0; x < instructions.Count; x++) {	// replace all occurences in the hierarchy
									// The material array is edited and then assigned back to the
									// renderer, which is how the change is applied.
									Material[] swappedMaterials = instructions[x].Rend.sharedMaterials;
									swappedMaterials[instructions[x].MaterialIndex] = loadedMat;
									instructions[x].Rend.sharedMaterials = swappedMaterials;
								}
							}
						}, true, false);
					}
				} else {
					DebugLog.Info("Cannot find a battle with id '{0}' for dynamic material swap, default materials will be used.", battleId);
				}
			} else {
				DebugLog.Info("Cannot find a continent with id '{0}' for dynamic material swap, default materials will be used.", world);
			}
		}
	}

	/// <summary>
	/// Tries to find the map geometry replacement.
	/// </summary>
	/// <returns><c>true</c>, if new geometry was found, <c>false</c> otherwise.</returns>
	/// <param name="world">World.</param>
	/// <param name="battleId">Battle identifier.</param>
	/// <param name="propType">Prop type.</param>
	/// <param name="newPropPath">New prop path.</param>
	public bool TryFindPropReplacement(string world, string battleId, string propType, out string newPropPath) {
		// Preset to propType, so a false result still hands back the original prop. The first
		// PropSwaps entry whose Source matches wins.
		newPropPath = propType;
		if(BattleConfig != null && BattleConfig.Continents != null){
			BattleVisualConfig.WorldMapContinent worldMapContinent = Array.Find(BattleConfig.Continents, c => c.Id == world);

			if(worldMapContinent != null) {
				BattleVisualConfig.BattleConfig battle = Array.Find(worldMapContinent.Battles, b => b.BattleId == battleId);
				if(battle != null && battle.PropSwaps != null) {
					for(int i = 0; i < battle.PropSwaps.Length; ++i) {
						BattleVisualConfig.MaterialSwap swap = battle.PropSwaps[i];
										
						if(swap.Source == propType) {
							newPropPath = swap.Replacement;
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// The first instance to wake becomes Instance; later ones only log a warning and leave
	/// Instance unchanged.
	/// </summary>
	protected void Awake() {
		if(Instance == null)
			Instance = this;
		else
			DebugLog.Warning("MaterialSwitcher is already loaded, singleton pattern is broken!");
	}
}
