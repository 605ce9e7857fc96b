/*
 * Every load runs through ResourcesManager's asynchronous callbacks, so a caller gets its model
 * only in onModelLoaded, never as a return value. For a character the steps are chained: the
 * character prefab is loaded and instantiated, then the weapon prefab if a weapon is named, then
 * the animator controller if a path is given, and only the last step calls back. Battle and
 * commander models differ only in how the character's name, weapon and animations are chosen.
 * Environment models skip the chain and call back as soon as their single prefab is instantiated.
 */
using System;
using BattleExtension.Configuration;
using BattleView;
using UnityEngine;
using Object = UnityEngine.Object;

// Builds a regiment's 3d model from its look: the character of its species, class, head and armour, its weapon put
// on the character's pivot for it, and (for the barracks) the commander's animations; and the battlefield's
// environment units' models.
public class Regiment3dFactory
{
	/// <summary>
	/// Prefixed to the character name, giving for example "Characters/S01_C02_H01_A03".
	/// </summary>
	private const string CHARACTERS_PATH = "Characters/";
	/// <summary>
	/// Both placeholders take the species and class name, so species 1 and class 2 give
	/// "Animation/Characters/S01_C02/S01_C02_BarracksCommander".
	/// </summary>
	private const string CHARACTER_ANIMATIONS_PATH = "Animation/Characters/{0}/{0}_BarracksCommander";

	public void GetBattleModel(IUnitViewDefinition definition, Action<CharacterModelConfiguration> onModelLoaded)
	{
		string character = StringUtils.CalculateSpeciesClassHash((int)definition.Specie, (int)definition.Type, definition.HeadId, definition.ArmorId);
		LoadCharacter(character, NamingConventions.Assets.WeaponName(definition), null, onModelLoaded);
	}

	public void GetEnvironmentModel(IEnvironmentViewDefinition definition, Action<CharacterModelConfiguration> onModelLoaded)
	{
		ResourcesManager.Instance.LoadAsync<GameObject>(NamingConventions.Paths.EnvUnitPath(definition.ArtId), prefab =>
		{
			onModelLoaded(CreateModel(prefab));
		});
	}

	public void GetCommanderModel(StatefulRegiment regiment, bool isBarrack, Action<CharacterModelConfiguration> onModelLoaded)
	{
		StatefulItem armor = regiment.GetItemInSlot(ItemSlot.Armor);
		// Without armour in the armour slot, art package 1 is used.
		int artPackageId = armor != null ? armor._BaseItem._ArtPackageID : 1;
		string character = StringUtils.CalculateSpeciesClassHash((int)regiment.species, (int)regiment.unitType, regiment.artHeadId, artPackageId);
		string animations = null;
		// Outside the barracks the path stays null, and LoadAnimations then calls back without
		// loading a controller.
		if (isBarrack)
		{
			animations = string.Format(CHARACTER_ANIMATIONS_PATH, StringUtils.CalculateSpeciesClassHash((int)regiment.species, (int)regiment.unitType));
		}
		LoadCharacter(character, NamingConventions.Assets.WeaponName(regiment), animations, onModelLoaded);
	}

	private void LoadCharacter(string character, string weapon, string animations, Action<CharacterModelConfiguration> onModelLoaded)
	{
		ResourcesManager.Instance.LoadAsync<GameObject>(CHARACTERS_PATH + character, prefab =>
		{
			CharacterModelConfiguration model = CreateModel(prefab);
			// With no weapon name the weapon load is skipped and the chain goes straight to the
			// animations.
			if (string.IsNullOrEmpty(weapon))
			{
				LoadAnimations(model, animations, onModelLoaded);
				return;
			}
			ResourcesManager.Instance.LoadAsync<GameObject>(NamingConventions.Paths.WeaponPath(weapon), weaponPrefab =>
			{
				var weaponModel = Object.Instantiate(weaponPrefab).GetComponent<WeaponModelConfiguration>();
				var pivots = model.Model.GetComponentInChildren<CharacterWeaponPivots>();
				// The weapon is attached only when both the character's pivots and the weapon's
				// configuration are found; either way the chain goes on to the animations.
				if (pivots != null && weaponModel != null)
				{
					pivots.AttachWeapon(weaponModel);
				}
				LoadAnimations(model, animations, onModelLoaded);
			});
		});
	}

	private void LoadAnimations(CharacterModelConfiguration model, string animations, Action<CharacterModelConfiguration> onModelLoaded)
	{
		// A null path calls back right away, inside the load callback that reached this method.
		if (animations == null)
		{
			onModelLoaded(model);
			return;
		}
		ResourcesManager.Instance.LoadAsync<RuntimeAnimatorController>(animations, controller =>
		{
			model.Animator.runtimeAnimatorController = controller;
			onModelLoaded(model);
		});
	}

	/// <summary>
	/// The prefab is instantiated and the first Animator among its children is wrapped, so every
	/// model goes through here.
	/// </summary>
	private static CharacterModelConfiguration CreateModel(GameObject prefab)
	{
		var model = Object.Instantiate(prefab);
		return new CharacterModelConfiguration
		{
			Model = model,
			Animator = new UnityAnimator(model.GetComponentInChildren<Animator>())
		};
	}
}
