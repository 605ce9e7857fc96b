/*
 * Holds the navigation bar's inspector-wired widgets, and reports presses outward through Action
 * fields that its owner assigns. Init builds the lookup maps that LoadResource, SetVisibility,
 * HandleOnFeatureUnlocked and the highlight logic use. It also initialises four buttons and
 * subscribes to feature unlocks. Improvement indicators are recomputed from the presenter on
 * request, and the drill sergeant check is debounced through a delayed coroutine. A second
 * coroutine polls the help notification count, and Update turns the Escape key into the back
 * action unless a fullscreen blocker object is found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Widgets.NavigationRoot;
using HeroUI.Widgets;
using HeroUI.Presenter.Objects;

using System.Linq;

namespace HeroUI.Screens.NavigationRoot
{
	public class NavigationRootScreenView : MonoBehaviour, IFeatureUnlockedObserver
	{
		/// <summary>
		/// Assigned by the owner; each press handler checks for null first, so an unassigned action
		/// makes its button do nothing.
		/// </summary>
		public Action OnShopButtonPressedAction;
		public Action OnSettingsButtonPressedAction;
		public Action OnLeaderboardButtonPressedAction;
		public Action OnBattleLogButtonPressedAction;
		public Action OnInventoryButtonPressedAction;

		public Action OnAndroidBackButtonPressedAction;

		public ResourceWidget Resource1;
		public ResourceWidget Resource2;
		public ResourceWidget Resource3;

		public UISprite Resource3Sprite;

		public GameObject ShopButton;
		public UIButton SettingsButton;
		
		public NavigationButtonWidget InventoryButton;
		public NavigationButtonWidget LeaderboardButton;
		public NavigationButtonWidget BattleLogButton;
		public NavigationButtonWidget WorldMapButton;
		public NavigationButtonWidget BarracksButton;
		public NavigationButtonWidget DrillSgtButton;
		public NavigationButtonWidget ForgeButton;

		public NetworkStatusIndicatorWidget NetworkStatusIndicator;

		public UILabel UserId;

		public UILabel HelpNotificationCount;

		private IViewPresenter _presenter;
		private IPopupFactory _popupFactory;
		private IUIExecutor uiExecutor;
		private Dictionary<string, ResourceWidget> _resourceLabels;


		/// <summary>
		/// True while a drill sergeant refresh coroutine is pending, so requests arriving during
		/// its wait merge into one check.
		/// </summary>
		private bool _drillSgtNeedsRefresh;

		private Dictionary<FeatureType, GameObject> _featureNavigationButtonMap;
		private Dictionary<State, NavigationButtonWidget> _navBarButtonStateMap;

		public void Init(IViewPresenter presenter, IPopupFactory popupFactory, IUIExecutor uiExecutor)
		{
			this.uiExecutor = uiExecutor;
			// Only these three resource type keys are shown; LoadResource ignores any other type.
			_resourceLabels = new Dictionary<string, ResourceWidget>()
			{
				{"recruitmentToken", Resource1},
				{"gold", Resource2},
				{"hardCurrency", Resource3}
			};
			
			// The battle log and world map buttons have no entry, so unlock handling never toggles
			// them; the leaderboard button follows the Invasions feature.
			_featureNavigationButtonMap = new Dictionary<FeatureType, GameObject>()
			{
				{FeatureType.Barracks, BarracksButton.gameObject},			
				{FeatureType.DrillSgt, DrillSgtButton.gameObject},
				{FeatureType.Forge, ForgeButton.gameObject},
				{FeatureType.Invasions, LeaderboardButton.gameObject},
				{FeatureType.Inventory, InventoryButton.gameObject},
				{FeatureType.Shop, ShopButton.gameObject}
			};

			// The grid and plain barracks states share one button, as do the two drill sergeant
			// states; unlisted states are resolved through their superstate.
			_navBarButtonStateMap = new Dictionary<State, NavigationButtonWidget>() {
				{State.WorldMap, WorldMapButton},
				{State.RegimentGridBarracks, BarracksButton},
				{State.RegimentGridDrillSergeant, DrillSgtButton},
				{State.ForgeUnits, ForgeButton},
				{State.Leaderboard, LeaderboardButton},
				{State.BattleLog, BattleLogButton},
				{State.Inventory, InventoryButton},
				{State.Barracks, BarracksButton},
				{State.DrillSergeant, DrillSgtButton},
			};


			// Only these four buttons receive the presenter, and the same four are disposed in
			// OnDestroy.
			BarracksButton.Init(presenter);
			DrillSgtButton.Init(presenter);
			ForgeButton.Init(presenter);
			WorldMapButton.Init(presenter);

			NetworkStatusIndicator.Init (presenter.NetworkStatus);

			// Stored in the field declared further down so OnDestroy can unsubscribe.
			featureUnlockedObserver = presenter.GetFeatureUnlockedObserver();
			featureUnlockedObserver.ListenFeatureUnlock(this);
			_presenter = presenter;
			_popupFactory = popupFactory;
			
			// Must follow the assignment of _presenter, which PreloadAllChars reads.
			PreloadAllChars();
		}

		/// <summary>
		/// Preloads the character, weapon and barracks animation assets for each unlocked regiment.
		/// Regiments with no armour use art package 1. The character name hashes species, unit
		/// type, head art and art package, while the animation name uses only species and unit
		/// type, so regiments that share those two share one animation path.
		/// </summary>
		private void PreloadAllChars()
		{
			foreach (IRegimentPresenter regiment in _presenter.GetUnlockedPlayerRegiments())
			{
				StatefulRegiment regimentInfo = GameFlowManager._RegimentsController.GetPlayersRegiment(regiment.Id);
				
				StatefulItem armor = regimentInfo.GetItemInSlot(ItemSlot.Armor);
				int artPackageId = 1;
				if (armor != null)
				{
					artPackageId = armor._BaseItem._ArtPackageID;
				}
				string weaponName = NamingConventions.Assets.WeaponName(regimentInfo) ;
				
				string charName = StringUtils.CalculateSpeciesClassHash((int)regimentInfo.species, (int)regimentInfo.unitType, regimentInfo.artHeadId, artPackageId);
				string animName = StringUtils.CalculateSpeciesClassHash((int)regimentInfo.species, (int)regimentInfo.unitType);
				
				ResourcesManager.Instance.Preload("Characters/" + charName, true, true);
				ResourcesManager.Instance.Preload("Weapons/" + weaponName, true, true);
				ResourcesManager.Instance.Preload("Animation/Characters/" + animName + "/" + animName + "_BarracksCommander", false, true);
			}
		}
		
		/// <summary>
		/// The null check covers a view destroyed before Init subscribed.
		/// </summary>
		private void OnDestroy()
		{
			if (featureUnlockedObserver != null)
			{
				featureUnlockedObserver.UnlistenFeatureUnlock(this);
			}

			WorldMapButton.Dispose();
			BarracksButton.Dispose();
			DrillSgtButton.Dispose();
			ForgeButton.Dispose();

			_popupFactory = null;
		}

		/// <summary>
		/// Acts only on resume (paused false) after Init has set _presenter. If the executor is in
		/// none of the listed states, it closes the current popup and simulates a world map press.
		/// </summary>
		private void OnApplicationPause(bool paused)
		{
			if(!paused && _presenter != null)
			{
				bool inPopupState = uiExecutor.CurrentState == State.LeaderboardRewards ||
					uiExecutor.CurrentState == State.LeaderboardBracketChanged ||
					uiExecutor.CurrentState == State.RegimentGridBarracks ||
					uiExecutor.CurrentState == State.RegimentGridDrillSergeant ||
					uiExecutor.CurrentState == State.DailyLoginRewards ||
					uiExecutor.CurrentState == State.Barracks ||
					uiExecutor.CurrentState == State.UnitRecovery;

				if(!inPopupState)
				{
					_popupFactory.CloseCurrentPopup();
					OnMapButtonPressed();
				}
			}
		}

		/// <summary>
		/// Unknown resource types are skipped without error.
		/// </summary>
		public void LoadResource(IUserResourcePresenter resource)
		{
			if (_resourceLabels.ContainsKey(resource.Type))
			{
				_resourceLabels[resource.Type].Load(resource);
			}
		}

		/// <summary>
		/// These simulate a click on the widget, running the same path as a real tap.
		/// </summary>
		public void OnBarracksButtonPressed()
		{
			BarracksButton.HandleOnClicked();
		}

		public void OnDrillSgntButtonPressed()
		{
			DrillSgtButton.HandleOnClicked();
		}

		public void OnForgeButtonPressed()
		{
			ForgeButton.HandleOnClicked();
		}

		public void OnMapButtonPressed()
		{
			WorldMapButton.HandleOnClicked();
		}

		public void OnShopButtonPressed()
		{
			if (OnShopButtonPressedAction != null)
			{
				OnShopButtonPressedAction();
			}
		}

		public void OnSettingsButtonPressed()
		{			
			if (OnSettingsButtonPressedAction != null)
			{
				OnSettingsButtonPressedAction();
			}
		}
		
		public void OnLeaderboardButtonPressed()
		{
			if (OnLeaderboardButtonPressedAction != null)
			{
				OnLeaderboardButtonPressedAction();
			}
		}

		public void OnBattleLogButtonPressed()
		{
			if (OnBattleLogButtonPressedAction != null)
			{
				OnBattleLogButtonPressedAction();
			}
		}

		public void OnInventoryButtonPressed()
		{
			if (OnInventoryButtonPressedAction != null)
			{
				OnInventoryButtonPressedAction();
			}
		}

		/// <summary>
		/// Activation must come before StartCoroutine, which needs an active object; Hide
		/// deactivates the object, which stops the poll, so each Show starts a fresh one.
		/// </summary>
		public void Show()
		{
			gameObject.SetActive(true);

			StartCoroutine(UpdateHelpCountLabel());
		}

		/// <summary>
		/// Barracks, forge and map update at once; the drill sergeant update is deferred by its
		/// coroutine.
		/// </summary>
		public void ShowImprovements(IViewPresenter presenter)
		{			
			ShowBarracksImprovement(presenter);
			DebugLog.Warning("Showing improv drill sgt.");
			ShowDrillSgtImprovement(presenter);
			ShowForgeImprovement(presenter);
			ShowMapImprovement(presenter);
		}

		private IFeatureUnlockedPresenter featureUnlockedObserver;

		/// <summary>
		/// Each mapped button is set active to match its feature's unlock state, and the battle log
		/// button appears only when at least one log exists.
		/// </summary>
		public void SetVisibility(IViewPresenter presenter)
		{
			foreach (KeyValuePair<FeatureType, GameObject> pair in _featureNavigationButtonMap)
			{
				GameObject go = pair.Value;
				FeatureType ft = pair.Key;
				
				go.SetActive(presenter.IsFeatureUnlocked(ft));
			}

			BattleLogButton.gameObject.SetActive(presenter.GetBattleLogs().Count() > 0);
		}

		public void ShowBarracksImprovement(IViewPresenter presenter)
		{
			BarracksButton.ToggleImprovementIndicator(presenter.HasItemImprovementForAnyRegiment || presenter.CanPromoteAnyRegiment || presenter.CanUnlockAnyRegiment);
		}

		/// <summary>
		/// Ignores its argument; the coroutine reads _presenter after the delay. For example, three
		/// calls within 0.5 s start a single coroutine.
		/// </summary>
		public void ShowDrillSgtImprovement(IViewPresenter presenter)
		{
			if(!_drillSgtNeedsRefresh)
			{
				_drillSgtNeedsRefresh = true;
				StartCoroutine(RefreshDrillSgtInternal());
			}
		}

		/// <summary>
		/// Reads the presenter only after the 0.5 s wait, so the indicator reflects the state at
		/// that moment, then clears the flag so the next request can start a new check.
		/// </summary>
		protected System.Collections.IEnumerator RefreshDrillSgtInternal()
		{
			yield return new WaitForSeconds(0.5f);
			
			var hasUpgradeForAnyRegiment = _presenter.HasUpgradeForAnyRegiment;
			var hasClaimable = _presenter.HasClaimableUpgradeSetBonusForAnyRegiment;
			
			DrillSgtButton.ToggleImprovementIndicator(hasUpgradeForAnyRegiment || hasClaimable);
			
			_drillSgtNeedsRefresh = false;
		}

		/// <summary>
		/// Lit only when an affordable improvement exists and no item is upgrading; affordable true
		/// with an upgrade running leaves it off.
		/// </summary>
		public void ShowForgeImprovement(IViewPresenter presenter)
		{
			var _forgeStatusObserver = presenter.GetForgeStatusObserver();

			var isAnyItemUpgrading = _forgeStatusObserver.IsAnyItemUpgrading;

			ForgeButton.ToggleImprovementIndicator(presenter.HasAffordableForgeImprovementForAnyRegiment && !isAnyItemUpgrading);
		}

		public void ShowMapImprovement(IViewPresenter presenter)
		{
			WorldMapButton.ToggleImprovementIndicator(false);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void OnStateChanged(State newState)
		{
			HighlightNavBarButtonForState(newState);
		}

		/// <summary>
		/// Highlights the mapped button. An unmapped state recurses into its superstate; when the
		/// executor returns the same state, the world map button is highlighted instead.
		/// </summary>
		private void HighlightNavBarButtonForState(State state)
		{
			// The map is null until Init runs, so early state changes are ignored.
			if (_navBarButtonStateMap == null)
			{
				return;
		}

			if (_navBarButtonStateMap.ContainsKey(state))
			{
				_navBarButtonStateMap[state].ToggleThisButtonOn();
		}
		else {
				var superstate = uiExecutor.GetSuperstateOrReturnSameStateOf(state);
				if (superstate != state)
				{
					HighlightNavBarButtonForState (superstate);
				}
				else if (_navBarButtonStateMap.ContainsKey(State.WorldMap))
				{
					_navBarButtonStateMap[State.WorldMap].ToggleThisButtonOn();
				}
			}
		}

		/// <summary>
		/// Exits at once if the help feature is locked; otherwise it polls once per second until
		/// the label or SDK instance becomes null.
		/// </summary>
		private IEnumerator UpdateHelpCountLabel()
		{
			if (!HeroHelpshift.IsHelpshiftFeatureUnlocked())
				yield break;

			var help = Helpshift.HelpshiftSdk.getInstance();

			// stop when we are destroyed
			while (HelpNotificationCount != null && help != null)
			{
				// get current value
				var c = help.getNotificationCount(false);
				// A count of 0 hides the label, 3 shows "3", and 12 shows "*".
				if (c <= 0) {
					HelpNotificationCount.enabled = false;
				}
				else if (c > 9 || c < 0) {			// outside valid range —>new message

					HelpNotificationCount.enabled = true;
					HelpNotificationCount.text = "*";
				}
				else {										// singe digit = # of new messages

					HelpNotificationCount.enabled = true;
					HelpNotificationCount.text = "" + c;
				}

				// do check again, every second
				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// Only ever activates a button; unmapped features are ignored.
		/// </summary>
		public void HandleOnFeatureUnlocked(FeatureType feature)
		{
			if (_featureNavigationButtonMap.ContainsKey(feature))
			{
				_featureNavigationButtonMap[feature].gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// The Android back key arrives in Unity as Escape. GameObject.Find returns only active
		/// objects, so the press is skipped while an active object named FullscreenBlockerView
		/// exists.
		/// </summary>
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				DebugLog.Info("Android Back Button pressed");

				GameObject fullScreenBlocker = GameObject.Find("FullscreenBlockerView");

				if (fullScreenBlocker != null)
				{
					Debug.Log("Found a fullscreen blocker, ignoring back button");
					return;
				}

				if (OnAndroidBackButtonPressedAction != null)
				{
					OnAndroidBackButtonPressedAction();
				}
			}
		}
	}
}
