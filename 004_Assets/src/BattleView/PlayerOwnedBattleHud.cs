/*
 * Runs one player's battle HUD: the unit setup panel used while placing the army, the ability bar,
 * and a grid of unit portraits keyed by each unit's view. Init must run before setup or portraits
 * are used. It stores the data sources, XP formula and UI factory they are built from, and the
 * player index that is sent along with ability selections. Clicks from the setup panel, ability
 * bar and portraits are raised again through the public Action fields, and each call is skipped
 * when no listener is set. Portrait methods look the widget up by UnitView, and most of them do
 * nothing when the unit has no portrait.
 */
using System;
using System.Collections.Generic;
using BattleExtension;
using BattleLogic.Abilities;
using BattleLogic.Units;
using BattleView.UIStateMachine;
using HeroLinq;
using HeroUI;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using UnityEngine;
namespace BattleView
{
	public class PlayerOwnedBattleHud : MonoBehaviour
	{
		public UnitsSetup UnitSetup;
		public UIGrid UnitPortraitGrid;
		public AbilityBar AbilityBar;

		public Action<BaseUnit> OnArmySetupUnitPortraitSelected;
		public Action<IAbility, int> OnAbilitySelected;
		public Action<UnitView> OnUnitPortraitSelected;
		public Action OnUnitInfoButtonPressed;

		private IViewDataSourceDelegate viewDataSourceDelegate;
		private IMetaGameUnitCollection metaGameUnitCollection;
		private BattleExtension.Formulas.IXpFormula xpFormula;
		private HeroUI.IUnityResourceInstantiator uiFactory;
		/// <summary>
		/// This is the player index for this HUD. It is passed with every ability selection so
		/// listeners can tell which player's bar fired.
		/// </summary>
		private int index;

		/// <summary>
		/// Each unit view maps to its portrait. A view never gets a second entry, because
		/// AddUnitPortraitToGrid checks before adding.
		/// </summary>
		private Dictionary<UnitView, RegimentCoreGamePortraitWidget> _unitPortraits = new Dictionary<UnitView, RegimentCoreGamePortraitWidget>();
		private List<GameObject> _emptySlots = new List<GameObject>();

		void Awake()
		{
			// The ability bar's events are wired once here, independent of Init.
			this.AbilityBar.OnAbilitySelected += HandleOnAbilitySelected;
			this.AbilityBar.OnUnitInfoButtonPressed += HandleOnUnitInfoButtonPressed;
			AbilityBar.Preload();
		}

		public void Init(IViewDataSourceDelegate viewDataSourceDelegate, IMetaGameUnitCollection metaGameUnitCollection, BattleExtension.Formulas.IXpFormula xpFormula, HeroUI.IUnityResourceInstantiator uiFactory, bool isHuman, int index)
		{
			this.viewDataSourceDelegate = viewDataSourceDelegate;
			this.metaGameUnitCollection = metaGameUnitCollection;
			this.xpFormula = xpFormula;
			this.uiFactory = uiFactory;
			this.index = index;
			this.AbilityBar.Init(viewDataSourceDelegate, metaGameUnitCollection, xpFormula, isHuman);
		}

		public void HideSetupForPlayer()
		{
			UnitSetup.Hide();
		}

		public void ShowUnitSetupForPlayer(IEnumerable<BaseUnit> units, BattleExtension.Enumerations.PlacementTypes placement)
		{
			UnitSetup.Load(units, viewDataSourceDelegate, metaGameUnitCollection, xpFormula, uiFactory);
			UnitSetup.OnPortraitSelected += HandleOnArmySetupUnitPortraitSelected;
			UnitSetup.placement = placement;

			// Only manual placement initialises the setup panel. ShowUnitPlacementHud likewise
			// shows the panel only for manual placement.
			if (UnitSetup.placement == BattleExtension.Enumerations.PlacementTypes.Manual)
			{
				UnitSetup.Init();
			}
		}

		public BaseUnit SelectedUnit()
		{
			return UnitSetup.SelectedUnit();
		}

		public void ShowUnitPlacementHud()
		{
			if(UnitSetup.placement == BattleExtension.Enumerations.PlacementTypes.Manual)
			{
				UnitSetup.Show();
			}
		}

		public void HideUnitPlacementHud()
		{
			UnitSetup.Hide();
		}

		public void OnUnitPlaced(BaseUnit unit, bool isPlaced)
		{
			UnitSetup.HandleOnUnitPlaced(unit, isPlaced);
		}

		public void HandleOnArmySetupUnitPortraitSelected(BaseUnit unit)
		{
			if (OnArmySetupUnitPortraitSelected != null)
			{
				OnArmySetupUnitPortraitSelected(unit);
			}
		}

		public void SelectArmySetupUnitPortrait(IUnit unit)
		{
			UnitSetup.ClickOnPortrait(unit.Base);
		}

		public void SetActiveAbility(IAbility ability)
		{
			AbilityBar.ClickAbility(ability);
		}

		public void ShowAbilityBar(IUnit unit, bool showPassives = false)
		{
			AbilityBar.Show(unit, showPassives);
		}

		public void HideAbilityBar()
		{
			AbilityBar.Hide();
		}

		private void HandleOnAbilitySelected(IAbility ability)
		{
			if (OnAbilitySelected != null)
			{
				// Adds this HUD's player index to the ability that the bar reports.
				OnAbilitySelected(ability, index);
			}
		}

		private void HandleOnUnitInfoButtonPressed()
		{
			if (OnUnitInfoButtonPressed != null)
			{
				OnUnitInfoButtonPressed();
			}
		}

		public void RefreshInfoPopup()
		{
			AbilityBar.RefreshInfoPopup();
		}

		public RegimentCoreGamePortraitWidget GetPortrait(UnitView unit)
		{
			RegimentCoreGamePortraitWidget portrait = null;
			// TryGetValue leaves portrait null when the view has no entry, so callers get null
			// instead of an exception.
			_unitPortraits.TryGetValue(unit, out portrait);
			return portrait;
		}

		private bool HasPortraitOfUnit(IUnit unit)
		{
			// A unit without a view cannot have a portrait. Checking View first also avoids
			// passing a null key to the dictionary, which would throw.
			if(unit.View != null && _unitPortraits.ContainsKey(unit.View))
			{
				return true;
			}
			return false;
		}

		public void SelectUnitPortrait(IUnit unit)
		{
			// All portraits are deselected before the check, so selecting a unit that has no
			// portrait leaves none selected.
			DeselectAllUnitPortraits();

			if(!HasPortraitOfUnit(unit))
				return;

			var regimentArmySetupPortraitWidget = _unitPortraits[unit.View];
			regimentArmySetupPortraitWidget.ShowAsSelected();
		}

		public void DeselectUnitPortrait(IUnit unit)
		{
			if(unit.View == null || !HasPortraitOfUnit(unit))
				return;

			var regimentCoreGamePortraitWidget = _unitPortraits[unit.View];
			DeselectUnitPortrait(regimentCoreGamePortraitWidget);
		}

		public void DeselectAllUnitPortraits()
		{
			foreach (var regimentArmySetupPortraitWidget in _unitPortraits.Values)
			{
				DeselectUnitPortrait(regimentArmySetupPortraitWidget);
			}
		}

		private void DeselectUnitPortrait(RegimentCoreGamePortraitWidget portrait)
		{
			portrait.ShowAsDeselected();
		}

		public void UpdateUnitPortrait(UnitView unit, int size, float damageMeter)
		{
			var portrait = GetPortrait(unit);
			if (portrait != null)
			{
				portrait.UpdateStackSize(size);
			}
		}

		public void AddUnitPortraitToGrid(IUnit unit, IUnityResourceInstantiator uiFactory)
		{
			// The owning player's view index is used later by SetPlayerIndex to pick the
			// background sprites and to mirror the portrait for any index above 0.
			var player = viewDataSourceDelegate.GetPlayerView(unit.Base.Owner).Index;
			if (!HasPortraitOfUnit(unit))
			{
				// Each new portrait is instantiated from the loaded prefab as a child of the grid.
				// The uiFactory parameter, not the stored field, builds its inner widget.
				var prefab = ResourcesManager.Instance.Load(LoadingConstants.REGIMENT_COREGAME_PORTRAIT_WIDGET);
				var instance = GameLoader.InstantiatePrefabAt(prefab as GameObject, Vector3.zero, UnitPortraitGrid.transform, "portrait");

				var portrait = instance.GetComponent<RegimentCoreGamePortraitWidget>();

				var regiment = HeroUI.Presenter.Objects.BattleRegimentPresenter.GetRegiment(viewDataSourceDelegate, metaGameUnitCollection, xpFormula, unit.Base, unit.Definition);

				// Battle portraits stay clickable, while the improvement indicator, progress bar
				// and recovering state are kept hidden.
				RegimentDisplayOptions options = new RegimentDisplayOptions
				{
					DisableCollider = false,
					KeepImprovementHidden = true,
					ProgressBar = false,
					HideRecovering = true,
				};

				portrait.Show(uiFactory, regiment, options);
				portrait.SetPlayerIndex(player);

				// Clicks come back through HandleOnUnitPortraitClicked, which finds the unit view
				// by matching regiment presenters.
				portrait.OnPortraitClicked += HandleOnUnitPortraitClicked;

				_unitPortraits.Add(unit.View, portrait);
				// Reposition lays out the grid again after a child has been added or removed.
				UnitPortraitGrid.Reposition();
			}
		}

		public void RemoveUnitPortrait(UnitView view)
		{
			var portrait = GetPortrait(view);

			if (portrait == null) return;

			// The object is deactivated first so it disappears at once, because Unity defers
			// destroying an object until the end of the frame.
			portrait.gameObject.SetActive(false);
			NGUITools.Destroy(portrait.gameObject);

			_unitPortraits.Remove(view);

			UnitPortraitGrid.Reposition();
		}

		public void HandleOnUnitPortraitClicked(IRegimentPresenter regiment)
		{
			if (OnUnitPortraitSelected != null)
			{
				// Looks up the entry whose portrait holds the clicked regiment, to recover the
				// unit view it belongs to.
				var keyValuePair = _unitPortraits.First(kvp => kvp.Value.Regiment == regiment);
				var target = keyValuePair.Key;
				var portrait = keyValuePair.Value;
				// Selection changes only when OnUnitPortraitSelected has a listener; otherwise the
				// click has no effect here.
				DeselectAllUnitPortraits();
				portrait.ShowAsSelected();
				OnUnitPortraitSelected(target);
			}
		}

		public void MarkAllPortraitsAsUnused()
		{
			foreach (var portrait in _unitPortraits.Values)
			{
				portrait.ShowAsUnused();
			}
		}

		public void MarkUnitAsUsed(UnitView unit)
		{
			var portrait = GetPortrait(unit);
			// Precondition: the view must have a portrait. GetPortrait returns null otherwise, and
			// this call would then throw.
			portrait.ShowAsUsed();
		}

		public void UpdateBuffs(UnitView unit, IEnumerable<BuffTypes> currentBuffs)
		{
			var portrait = GetPortrait(unit);
			if (portrait != null)
			{
				// Every icon is cleared first, so the portrait ends up showing exactly the buffs
				// in currentBuffs.
				portrait.HideAllBuffs();

				foreach (var currentBuff in currentBuffs)
				{
					portrait.ShowBuff(currentBuff, true);
				}
			}
		}

		public void ShowBuff(UnitView unit, BuffTypes buff, bool doShow)
		{
			var portrait = GetPortrait(unit);
			if (portrait != null)
			{
				portrait.ShowBuff(buff, doShow);
			}
		}
	}
}
