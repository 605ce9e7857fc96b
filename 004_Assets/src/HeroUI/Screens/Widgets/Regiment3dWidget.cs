/*
 * Shows a regiment on the barracks screen in one of two ways: as a tinted background image when it
 * is locked, or as the model from GetCommanderModel standing on a star-level baseplate, with
 * particle and scale rules applied. Load must run first so the world map loader is set.
 * LoadRegiment then requests the model asynchronously, and the callback keeps it only if it
 * belongs to the latest request. The Animate methods drive the placed model's animator, and drags
 * rotate it through the active background's widget root while no load is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.Barracks;
using UnityEngine;

namespace HeroUI.Screens.Widgets
{
	public class Regiment3dWidget : MonoBehaviour
	{
		public Camera Camera;
		public List<Regiment3dBackgroundWidget> Backgrounds;
		/// <summary>
		/// Indexed by star level: ShowBaseplateOfLevel activates only the entry whose index equals
		/// the level, so a level outside the list's range leaves every baseplate hidden.
		/// </summary>
		public List<GameObject> Baseplates; 
		public UISprite RegimentBackground;
		
		public Color RegimentBackgroundLockedColor;
		public Color RegimentBackgroundUnlockedColor;

		/// <summary>
		/// Entries are matched when the model's GameObject name contains the entry's CharacterId as
		/// a substring.
		/// </summary>
		public ParticlesConfiguration[] PartilcesConfigs;
		public ScaleConfiguration[] ScaleConfigs;
		/// <summary>
		/// Added to the camera-ray point computed in CalculateRegiment3dModelWorldPosition, in
		/// world units.
		/// </summary>
		public Vector3 RegimentOffset;

		private IRegimentPresenter _regiment;
		private WorldMapLoader _worldMapLoader;
		private Dictionary<string, Regiment3dBackgroundWidget> backgroundsForTypeHash;
		private Regiment3dBackgroundWidget _activeBackground;
		private GameObject _regimentModel;
		private BarracksScreenView _view;
		private BattleView.IAnimator _animator;
		/// <summary>
		/// Holds the most recently requested regiment; Display3dModelIfStillNecessary compares it
		/// by reference to discard models that arrive for older requests.
		/// </summary>
		private StatefulRegiment _currentlyLoadingRegiment;
		private GameObject _particleIstance;
		/// <summary>
		/// Keeps the pending delayed coroutine so a newer AnimateSetBoolDelayed call can cancel it.
		/// </summary>
		private IEnumerator _delayEnum;
		
		/// <summary>
		/// Starts true, so drags are ignored until a first model has finished loading.
		/// </summary>
		private bool _isLoadingRegiment = true;

		public void Load(WorldMapLoader worldMapLoader)
		{
			_worldMapLoader = worldMapLoader;
			InitBackgrounds();
		}

		private void InitBackgrounds()
		{
			backgroundsForTypeHash = new Dictionary<string, Regiment3dBackgroundWidget>();
			foreach (var background in Backgrounds)
			{
				backgroundsForTypeHash[background.RegimentClass] = background;
			}
		}
		
		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void RepositionModel()
		{
			// Needs both a view and a loaded model; _activeBackground is assigned before the first
			// call from Display3dModelIfStillNecessary.
			if (_view && _regimentModel)
			{
				var regimentModelPosition = CalculateRegiment3dModelWorldPosition(_view);
				_activeBackground.PositionModels(_regimentModel, regimentModelPosition);
				_activeBackground.WidgetRoot.Reset();
				// Creates particles only when none exist, so repeated repositioning does not
				// duplicate them; Delete3dModel clears the instance for the next model.
				ConfigureParticles();
				ApplyScaleRule(_regimentModel);
			}
		}
		
		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void AnimateTrigger(string animName)
		{
			if (_animator != null)
			{
				_animator.SetTrigger(animName);
			}
		}
		
		public void AnimateSetBool(string animName, bool value)
		{
			if (_animator != null)
			{
				_animator.SetBool(animName, value);
			}
		}
		
		public void RandomVariation(int amount)
		{
			if (_animator != null)
			{
				// The integer overload excludes the upper bound, so amount 3 yields 0, 1 or 2, and
				// amount 0 yields 0.
				var variationSpeed = UnityEngine.Random.Range(0,amount);
				_animator.SetFloat("Variation", variationSpeed);
			}
		}

		public void ResetVariation()
		{
			if (_animator != null)
			{
				_animator.SetFloat("Variation", 0f);
			}
		}
		
		public void AnimateSetBoolDelayed(string animName, bool value, float delay)
		{
			// Stopping the earlier coroutine drops its pending change, so only the latest call
			// applies: a call with delay 2 at t=0 followed by one with delay 0.5 at t=1 sets the
			// bool once, at t=1.5.
			if (_delayEnum != null)
			{
			   StopCoroutine(_delayEnum);
			   _delayEnum = null;
			}
		   
			_delayEnum = DelayEnum(animName, value, delay);
			StartCoroutine(_delayEnum);
		}
	  
		private IEnumerator DelayEnum(string animName, bool value, float delay)
	   {
		   yield return new WaitForSeconds(delay);

		   // The model may have been deleted during the wait, which clears _animator.
		   if (_animator != null)
		   {
			   _animator.SetBool(animName, value);
		   }
	   }
		
		public void AnimateSetState(string stateName)
		{
			if (_animator != null)
			{
				_animator.Play(stateName);
			}
		}
		
		public void RotateModel(Vector3 delta)
		{
			_activeBackground.WidgetRoot.RotateWidget(delta);
		}

		public void OnDrag(DragGesture gesture)
		{
			if (!_isLoadingRegiment)
			{
			   // Horizontal drag distance becomes a rotation about the vertical axis, with the
			   // sign inverted.
			   RotateModel(new Vector3(0f, -gesture.DeltaMove.x, 0f));
			}
		}

		public void LoadRegiment(IRegimentPresenter regiment, BarracksScreenView view, System.Action onLoad)
		{
			if (regiment == null)
			{
				return;
			}

			_view = view;

			// Locked regiments get no 3D model, only the background tinted with the locked color.
			if (regiment.State == RegimentState.Locked)
			{
				Hide3d();
				ShowBackgroundImage(regiment, RegimentBackgroundLockedColor);
			}
			else
			{
				StatefulRegiment statefulRegiment = GameFlowManager._RegimentsController.GetPlayersRegiment(regiment.Id);
				Load3dModelForRegiment(view, regiment, statefulRegiment, onLoad);
				ShowBackgroundImage(regiment, RegimentBackgroundUnlockedColor);
			}
		}

		public void UpdateRegimentBasePlate(IRegimentPresenter regiment)
		{
			ShowBaseplateOfLevel(regiment.StarLevel);
		}

		private void ShowBackgroundImage(IRegimentPresenter regiment, Color colorTint)
		{
			RegimentBackground.atlas = ResourcesManager.Instance.Load<UIAtlas>(NamingConventions.Paths.RegimentGenericAtlasPath());
			RegimentBackground.spriteName = NamingConventions.Paths.RegimentGenericSprite();

			// The texture arrives later; `this != null` uses Unity's destroyed-object check, so a
			// widget destroyed during the load is left untouched. The texture is written into the
			// atlas material itself.
			ResourcesManager.Instance.LoadAsync<Texture>(regiment.RegimentAtlasPath, texture =>
			{
				if (texture != null && this != null && RegimentBackground != null)
				{
					RegimentBackground.atlas.spriteMaterial.mainTexture = texture;
					RegimentBackground.atlas.MarkAsChanged();
				}
			}, true);
		}

		private void Load3dModelForRegiment(BarracksScreenView view, IRegimentPresenter regiment, StatefulRegiment statefulRegiment, System.Action onLoad)
		{
			_isLoadingRegiment = true;
			_currentlyLoadingRegiment = statefulRegiment;
			Hide3d();

			// The callback may run after another LoadRegiment call; Display3dModelIfStillNecessary
			// handles that case.
			_worldMapLoader.GetCommanderModel(statefulRegiment, true, (characterModelConfig) =>
			{
				Display3dModelIfStillNecessary(characterModelConfig, statefulRegiment, regiment, onLoad);
			});
		}

		private void Display3dModelIfStillNecessary(CharacterModelConfiguration characterModelConfig, StatefulRegiment statefulRegiment, IRegimentPresenter regiment, System.Action onLoad)
		{
			if (statefulRegiment != _currentlyLoadingRegiment)
			{
				// we requested a new model since we requested this one
				Destroy(characterModelConfig.Model);
				return;
			}
			_regimentModel = characterModelConfig.Model;
			_animator = characterModelConfig.Animator;
			// Adds the receiver only when missing, so a reused model does not get a second one.
			if (_regimentModel.GetComponent<WeaponAnimationEventReciever>() == null)
			{
				_regimentModel.AddComponent<WeaponAnimationEventReciever>();
			}

			if (_activeBackground)
			{
			   _activeBackground.Clear();
			   _activeBackground = null;
			}
   
			// The first background in the list is the one used every time, whatever the regiment.
			_activeBackground = Backgrounds[0];

			// Must follow the _activeBackground assignment, because RepositionModel positions the
			// model through it.
			RepositionModel();

			ShowBaseplateOfLevel(regiment.StarLevel);

			IStatPresenter lightningChance = null;
			regiment.Stats.Stats.TryGetValue(StatType.LightningJumpChance, out lightningChance);
			// Lightning is on only when the stat exists and its value is above zero.
			var isLightningOn = lightningChance != null && lightningChance.Value > 0;
			var lightningUvAnimation = _regimentModel.GetComponentInChildren<LightningUVAnimation>(true);
			if (lightningUvAnimation != null)
			{
				lightningUvAnimation.SetLightningAnimation(isLightningOn);
			}
			
			// Reset only after a successful display; stale callbacks return earlier and leave the
			// pending request marked.
			_isLoadingRegiment = false;
			_currentlyLoadingRegiment = null;
			
			if (onLoad != null)
			{
				onLoad.Invoke();
			}
		}

		private Vector3 CalculateRegiment3dModelWorldPosition(BarracksScreenView view)
		{
			var worldMapUICamera = _view.Services.ScreenView.WorldMapUICamera;
			// Projects the locator through the world map UI camera to screen space, then casts
			// from this widget's Camera through that pixel; with CameraDistanceToModel 10 the
			// model lands 10 units along the ray, then shifted by RegimentOffset.
			var screenPointOfLocatorObject = worldMapUICamera.WorldToScreenPoint(view.Regiment3dLocator.transform.position);	
			var ray = Camera.ScreenPointToRay(screenPointOfLocatorObject);
			var pointToPlaceRegimentModel = ray.GetPoint(view.CameraDistanceToModel);

			return pointToPlaceRegimentModel + RegimentOffset;
		}
		
		private void Hide3d()
		{
			Delete3dModel();
			HideBaseplates();
		}

		private void Delete3dModel()
		{
			if (_regimentModel != null)
			{
				Destroy(_regimentModel);
				_regimentModel = null;
				_animator = null;
			}
			
			DestroyParticlesIfAny();
		}
		
		private void ShowBaseplateOfLevel(int level)
		{
			for (var i = 0; i < Baseplates.Count; i++)
			{
				Baseplates[i].SetActive(i == level);
			}
		}
		
		private void HideBaseplates()
		{
			foreach (var baseplate in Baseplates)
			{
				baseplate.SetActive(false);
			}
		}
		
		private void ConfigureParticles()
		{
			if (_particleIstance == null)
			{
				// Collects every config whose CharacterId occurs anywhere in the model's name.
				var particlesConfig = Array.FindAll(PartilcesConfigs, p => _regimentModel.name.Contains(p.CharacterId));

				if (particlesConfig != null)
				{
					for (var i=0; i < particlesConfig.Length; i++)
					{
						var rule = particlesConfig[i];
						if (rule != null && rule.Prefab != null)
						{
							_particleIstance = Instantiate(rule.Prefab, _regimentModel.transform.position, Quaternion.identity) as GameObject;

							// Find searches by path below the model; when it finds nothing, the
							// particles go under the first background and keep their spawn
							// position at the model.
							var parent = _regimentModel.transform.Find(rule.ParentToPivot);
							if (parent != null)
							{
								_particleIstance.transform.parent = parent;
								_particleIstance.transform.localPosition = Vector3.zero;
								_particleIstance.transform.localRotation = Quaternion.identity;
								_particleIstance.transform.localScale = Vector3.one;
							}
							else
							{
								_particleIstance.transform.SetParent(Backgrounds[0].transform);
							}
						}
					}
				}
			}
		}

		private void DestroyParticlesIfAny()
		{
			if (_particleIstance != null)
			{
				Destroy(_particleIstance);
			}
			_particleIstance = null;
		}
		
		private void ApplyScaleRule(GameObject character)
		{
			// Takes the first config whose CharacterId occurs in the name; later matches are
			// ignored.
			var scaleRule = Array.Find(ScaleConfigs, r => character.name.Contains(r.CharacterId));
			if (scaleRule != null)
			{
				character.transform.localScale = scaleRule.Scale * Vector3.one;
				// Rotation is used as a yaw in degrees about the up axis, replacing any existing
				// rotation.
				character.transform.localEulerAngles = scaleRule.Rotation * Vector3.up;
			}
		}
	}
}
