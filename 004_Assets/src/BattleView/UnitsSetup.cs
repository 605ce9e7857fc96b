/*
 * Shows the army setup portrait strip and tracks which regiment is selected for placement. Load
 * must run first. It sorts the units, adds one portrait widget per unit under Grid, and fills two
 * maps: unit to presenter, and presenter to widget. At most one portrait is selected at a time.
 * Select clears the old selection, highlights the new one and raises OnPortraitSelected with the
 * unit found through the reverse lookup. Placement updates move the selection forward to the next
 * placeable regiment, or back to a regiment that was removed from the field.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using System.Collections;

using UnityEngine;

using HeroUI.Presenter.Objects;
using BattleLogic.Units;
using HeroUI.Widgets;
using BattleView.UIStateMachine;
using BattleExtension.Configuration;
using Tutorial;
using BattleExtension.Formulas;

namespace BattleView
{
	public class UnitsSetup : MonoBehaviour
	{
		public UIGrid Grid;
		public BattleExtension.Enumerations.PlacementTypes placement{ get; set;}
		
		public Action<BaseUnit> OnPortraitSelected;
		RegimentArmySetupPortraitWidget _selectedPortrait;

		Dictionary<BaseUnit, IRegimentPresenter> _regimentMap;
		Dictionary<IRegimentPresenter, RegimentArmySetupPortraitWidget> _unitsForPortraits;

		/// <summary>
		/// Orders units by meta-game level, higher first, and then by ascending SortId. Levels 3
		/// and 5 give 5 minus 3, which is 2, so the level 5 unit comes first. Equal levels with
		/// SortIds 2 and 7 give minus 5, so the SortId 2 unit comes first.
		/// </summary>
		class RegimentComperator : IComparer<BaseUnit>
		{
			readonly IMetaGameUnitCollection metaGameUnits;
			readonly IViewDataSourceDelegate viewDataSourceDelegate;

			public RegimentComperator (IMetaGameUnitCollection metaGameUnits, IViewDataSourceDelegate viewDataSourceDelegate)
			{
				this.metaGameUnits = metaGameUnits;
				this.viewDataSourceDelegate = viewDataSourceDelegate;
			}
			#region IComparer implementation
			public int Compare (BaseUnit x, BaseUnit y)
			{
				IUnit xView = viewDataSourceDelegate.GetUnit(x);
				IUnit yView = viewDataSourceDelegate.GetUnit(y);
				
				string xId = xView.Definition.ViewDefinition.UnitId;
				string yId = yView.Definition.ViewDefinition.UnitId;

				var xMetaUnit = this.metaGameUnits.GetMetaGameUnitContextForPlayer(xId);
				var yMetaUnit = this.metaGameUnits.GetMetaGameUnitContextForPlayer(yId);

				if (xMetaUnit.Level == yMetaUnit.Level) {
					return xMetaUnit.SortId - yMetaUnit.SortId;
				}

				return yMetaUnit.Level - xMetaUnit.Level;
			}
			#endregion

		}
		
		/// <summary>
		/// Finds the unit by searching the unit map for the selected portrait's presenter, because
		/// only the presenter-to-widget direction is stored as a key.
		/// </summary>
		public BaseUnit SelectedUnit()
		{
			if ( _selectedPortrait != null )
			{
				IRegimentPresenter regiment = _selectedPortrait.Regiment;
				return _regimentMap.First((kvp) => kvp.Value.Equals(regiment)).Key;
			}
			return null;
		}
		
		public bool IsShown()
		{
			return gameObject.activeInHierarchy;
		}
		
		public void Show()
		{
			gameObject.SetActive(true);
		}
		
		public void Hide()
		{
			gameObject.SetActive(false);
		}
		
		public void Load(IEnumerable<BaseUnit> units, IViewDataSourceDelegate viewDataSourceDelegate, IMetaGameUnitCollection metaGameUnitCollection, IXpFormula xpFormula, HeroUI.IUnityResourceInstantiator uiFactory)
		{
			_unitsForPortraits = new Dictionary<IRegimentPresenter, RegimentArmySetupPortraitWidget>();
			_regimentMap = new Dictionary<BaseUnit, IRegimentPresenter>();
			
			var sortedUnits = SortUnits(units, metaGameUnitCollection, viewDataSourceDelegate);
			foreach(var unit in sortedUnits)
			{
				var unitDefinition = viewDataSourceDelegate.GetUnitDefinition(unit);
				var regimentPresenter = BattleRegimentPresenter.GetRegiment(viewDataSourceDelegate, metaGameUnitCollection, xpFormula, unit, unitDefinition);
				
				var regimentPrefab = ResourcesManager.Instance.Load<GameObject>(LoadingConstants.REGIMENT_ARMY_SETUP_PORTRAIT_WIDGET);
				var regimentGameObject = NGUITools.AddChild(Grid.gameObject, regimentPrefab);
				var widget = regimentGameObject.GetComponent<RegimentArmySetupPortraitWidget>();
				// Each portrait keeps its collider so it can be clicked, hides the improvement
				// display and shows no progress bar.
				widget.Show(uiFactory, regimentPresenter, new RegimentDisplayOptions { DisableCollider = false, KeepImprovementHidden = true, ProgressBar = false } );
				widget.OnPortraitClicked += HandleOnPortraitClicked;
				
				_unitsForPortraits.Add( regimentPresenter, widget );
				_regimentMap.Add( unit, regimentPresenter );
			}
			
			// The grid lays out all the children once, after every portrait has been added.
			Grid.Reposition();
		}

		IEnumerable<BaseUnit> SortUnits(IEnumerable<BaseUnit> units, IMetaGameUnitCollection regiments, IViewDataSourceDelegate viewDataSourceDelegate)
			=> units.OrderBy (r => r, new RegimentComperator(regiments, viewDataSourceDelegate));

		/// <summary>
		/// Takes the mean of min and max per unit, times the stack size, then mixes in a one-off
		/// crit bonus by the crit rate. For example, 10 and 20 give 15, a stack of 4 gives 60, and
		/// a rate of 0.25 with a bonus of 8 gives 0.75 × 60 + 0.25 × 68, which is 62.
		/// </summary>
		float CalculateAverageDamageOfStack(int minDamage, int maxDamage, int stackSize, float critRate, int critBonus)
		{
			float averageDamage = (minDamage + maxDamage) * 0.5f;
			averageDamage *= stackSize;
			averageDamage = (1 - critRate) * averageDamage + critRate * (averageDamage + critBonus);
			return averageDamage;
		}
		
		public void Init()
		{
			SelectFirstPlaceableRegiment();
		}
		
		/// <summary>
		/// Picks the first placeable portrait in the dictionary's enumeration order. If none is
		/// placeable, the selection is left empty.
		/// </summary>
		void SelectFirstPlaceableRegiment()
		{
			foreach( KeyValuePair<IRegimentPresenter, RegimentArmySetupPortraitWidget> kvp in _unitsForPortraits )
			{
				if ( kvp.Value.IsPlaceable() == true )
				{
					Select( kvp.Key );
					return;
				}
			}
			Deselect();
		}
		
		/// <summary>
		/// A portrait click selects only a regiment with troops left that is not on an expedition.
		/// </summary>
		void HandleOnPortraitClicked(IRegimentPresenter regiment)
		{
			var portrait = _unitsForPortraits[regiment];
			if ( portrait.Regiment.CurrentStackSize > 0 && portrait.Regiment.OnExpedition == false)
			{
				Select(regiment);
			}
		}
		
		/// <summary>
		/// Unlike a widget click, this path selects the unit's regiment without checking stack size
		/// or expedition.
		/// </summary>
		public void ClickOnPortrait( BaseUnit unit )
		{
			IRegimentPresenter regiment = _regimentMap[unit];
			Select( regiment );
		}
		
		/// <summary>
		/// After a placement the selection moves on to the next placeable regiment. After a removal
		/// the removed regiment is selected again, ready to be re-placed.
		/// </summary>
		public void HandleOnUnitPlaced( BaseUnit unit, bool isPlaced)
		{
			IRegimentPresenter regiment = _regimentMap[unit];
			_unitsForPortraits[regiment].MarkAsPlacedOnBattlefield( isPlaced );
			
			if ( isPlaced == true )
			{
				SelectFirstPlaceableRegiment();
			}
			else
			{
				Select( regiment );
			}
		}
		
		void Select( IRegimentPresenter regiment )
		{
			Deselect();
			_selectedPortrait = _unitsForPortraits[regiment];
			_selectedPortrait.ShowAsSelected();

			if (OnPortraitSelected != null) {
				OnPortraitSelected(SelectedUnit());
			}
		}
		
		void Deselect()
		{
			if ( _selectedPortrait != null )
			{
				_selectedPortrait.ShowAsDeselected();
			}
			_selectedPortrait = null;
		}
	}
}
