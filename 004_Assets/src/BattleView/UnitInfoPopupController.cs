/*
 * Fills and shows the unit info popup through a UnitInfoPopupHandler and tracks which unit is on
 * display. UpdatePopup builds every text from the unit, its visual info, its definition and the
 * tile, then shows the handler. Cancel-click handling is subscribed in the constructor, removed in
 * Hide, and added again in UpdatePopup only while the handler's GameObject is inactive. This keeps
 * a cancel click wired up each time the popup opens after being hidden.
 */
using UnityEngine;
using System;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleLogic;
using BattleLogic.Units;
using HeroUI.Presenter.Objects;
using BattleView.UIStateMachine;
using Tutorial;
using HeroLinq;

namespace BattleView
{
	public class UnitInfoPopupController
	{
		public bool IsVisible { get; private set; }
		
		private UnitInfoPopupHandler _handler;
		private BaseUnit _displayedUnit;
		
		
		public UnitInfoPopupController(UnitInfoPopupHandler handler)
		{
			_handler = handler;
			_handler.OnCancelButtonClick += HandleOnCancelButtonClick;
		}
		
		public void UpdatePopup(BaseUnit unit, BattleExtension.IUnitVisualInfo info, IUnitDefinition definition, TileView tileView)
		{
			string objectName = LocalizationManager.GetLocalizedString(definition.ViewDefinition.I18nTitle);
			string unitCount = info.StackSize.ToString();
			string classIconName = NamingConventions.Assets.ClassIcon( definition.ViewDefinition.Type );
			string attackIconName = CreateAttackIconName(definition);
			string ability = CreateAbilityString(definition);
			string decimate = CreateDecimateString(unit);
			string tileTitle = CreateTerrainTitleString(tileView);
			string tileDescription = CreateTerrainDescriptionString(tileView);
			string attackRange = definition.BattleDefinition.Range.ToString();
			string movementRange = definition.BattleDefinition.Movement.ToString();
			string attackRating = definition.BattleDefinition.Attack.ToString();
			// The cast truncates instead of rounding, so an average of 12.7 shows as "12".
			string averageDamage = ( (int)info.AverageDamage ).ToString();
			string critMultiplier = definition.BattleDefinition.CriticalHitBonusDamage.ToString();
			// The chance is a fraction, so 0.25 becomes Math.Round(25.0) and is shown as "25%".
			string critRating = Math.Round( definition.BattleDefinition.CriticalHitChance * 100.0 ) + "%";
			string health = unit.HP.ToString();
			string defense = definition.BattleDefinition.Defense.ToString();
			string resist = definition.BattleDefinition.Resist.ToString();
			
			var content = new UnitInfoPopupContent( objectName, unitCount, classIconName, ability, attackIconName, 
			                                       decimate, tileTitle, tileDescription, attackRange, movementRange, attackRating, 
			                                       averageDamage, critMultiplier, critRating, health, 
			                                       defense, resist );
			
			if ( _handler.gameObject.activeInHierarchy == false )
			{
				_handler.OnCancelButtonClick += HandleOnCancelButtonClick;
			}
			
			_displayedUnit = unit;
			
			_handler.SetUnitInfo( content );
			_handler.Show();
			
			IsVisible = true;
		}
		
		/// <summary>
		/// Walks the AbilityTypes values in declaration order and skips MagicalAttack and None. It
		/// joins the localized titles of the abilities the unit has with ", ", so a unit with none
		/// gets an empty string.
		/// </summary>
		string CreateAbilityString(IUnitDefinition definition)
		{
			String ability = string.Empty;
			AbilitiesDefinition abilityDefinition = new AbilitiesDefinition( definition.BattleDefinition.Abilities );
			
			foreach ( AbilityTypes abilityValue in Enum.GetValues(typeof( AbilityTypes )) )
			{
				if ( abilityValue == AbilityTypes.MagicalAttack ) continue;
				if ( abilityValue == AbilityTypes.None ) continue;
				
				if ( abilityDefinition.Contains( abilityValue ) == true )
				{
					if ( ability != string.Empty )
					{
						ability += ", ";
					}

					ability += LocalizationManager.GetLocalizedString( NamingConventions.Localization.AbilityTitle(abilityValue) );
				}
			}

			return ability;
		}
		
		/// <summary>
		/// A physical attack wins when the unit has both attack types. A unit with neither also
		/// gets the physical icon.
		/// </summary>
		string CreateAttackIconName(IUnitDefinition definition)
		{
			if ( definition.BattleDefinition.Abilities.Contains( AbilityTypes.PhysicalAttack ) )
			{
				return NamingConventions.Assets.RegimentAttackIconByType( AbilityTypes.PhysicalAttack );
			}
			else if ( definition.BattleDefinition.Abilities.Contains( AbilityTypes.MagicalAttack ) )
			{
				return NamingConventions.Assets.RegimentAttackIconByType( AbilityTypes.MagicalAttack );
			}
			else
			{
				return NamingConventions.Assets.RegimentAttackIconByType( AbilityTypes.PhysicalAttack );
			}
			
		}
		
		/// <summary>
		/// Lists the localized plural names of the classes the counter table gives for this unit's
		/// damage class, separated by ", " with no trailing separator. The result is empty when the
		/// list is empty.
		/// </summary>
		string CreateDecimateString( BaseUnit unit )
		{
			String desc = string.Empty;
			var result = CounterTable.CounterList(unit.DamageSystem.Class).ToArray();
			
			for (int i = 0; i < result.Length; i++)
			{
				UnitClass unitClass = result[i];
				desc += LocalizationManager.GetLocalizedString(NamingConventions.Localization.UnitTypePlural(unitClass));
				if( i < result.Length - 1) {
					desc += ", ";
				}
			}
			return desc;
		}
		
		string CreateTerrainTitleString( TileView tile )
		{
			var tileId = tile.TileId;
			return LocalizationManager.GetLocalizedString( NamingConventions.Localization.TerrainTypeTitle(tileId) );
		}
		
		string CreateTerrainDescriptionString( TileView tile )
		{
			var tileId = tile.TileId;
			return LocalizationManager.GetLocalizedString( NamingConventions.Localization.TerrainTypeDescription(tileId) );
		}
		
		public void Hide()
		{
			_handler.Hide();
			IsVisible = false;
			
			// Clearing the unit makes IsVisibleForUnit return false for every unit once the popup
			// is hidden.
			_displayedUnit = null;
			
			if ( _handler != null )
			{
				_handler.OnCancelButtonClick -= HandleOnCancelButtonClick;
			}
		}
		
		void HandleOnCancelButtonClick(UnitInfoPopupHandler handler) 
		{
			Hide();
		}
		
		/// <summary>
		/// The popup counts as showing this unit only while it is visible and was last filled with
		/// this exact unit.
		/// </summary>
		public bool IsVisibleForUnit( BaseUnit unit )
		{
			return IsVisible && _displayedUnit == unit;
		}
	}
}
