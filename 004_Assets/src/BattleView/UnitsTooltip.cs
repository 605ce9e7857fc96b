/*
 * A UIHandler holding the widgets for a unit tooltip. Its title and value labels cover the name,
 * stack size, abilities, decimate list, terrain, attack and move ranges, attack, crit and damage
 * ratings, hit points, defense and resistance. It also holds sprites for the class and attack-type
 * icons and a close button.
 */
using BattleExtension;
using HeroUI;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleLogic;
using BattleLogic.Units;
using BattleView.UIStateMachine;
using BattleExtension.Formulas;

namespace BattleView
{
	public class UnitsTooltip : UIHandler 
	{
		public UILabel _unitname;
		public UILabel _unitsize;
		public UISprite _classIcon;
		public UILabel _abilityTitle;
		public UILabel _abilityValue;
		public UISprite _attackTypeIcon;
		public UILabel _decimateTitle;
		public UILabel _decimateValue;
		
		public UILabel _terrainTitle;
		public UILabel _terrainValue;
		public UILabel _terrainDescription;
		
		public UILabel _attackRangeTitle;
		public UILabel _attackRangeValue;
		public UILabel _moveRangeTitle;
		public UILabel _moveRangeValue;
		
		public UILabel _attackRatingTitle;
		public UILabel _attackRatingValue;
		public UILabel _critRatingTitle;
		public UILabel _critRatingValue;
		public UILabel _critMultiplierTitle;
		public UILabel _critMultiplierValue;
		
		public UILabel _damageTitle;
		public UILabel _damageValue;
		
		public UILabel _hitpointsTitle;
		public UILabel _hitpointValue;
		
		public UILabel _defenseTitle;
		public UILabel _defenseValue;
		public UILabel _resistanceTitle;
		public UILabel _resistanceValue;
		
		public UIImageButton _buttonClose;
		
		/// <summary>
		/// Its parameters are the same definition and visual-info types that
		/// UnitInfoPopupController.UpdatePopup reads its figures from.
		/// </summary>
		public void ShowUnitInspectionPopup(IUnitDefinition unitDefinition, BattleExtension.IUnitVisualInfo unitInfo)
		{
		}
		
		public void OnClickButtonClose()
		{
		}
	}
}
