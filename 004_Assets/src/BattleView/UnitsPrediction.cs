/*
 * A UIHandler that adds one public sprite field, DecimateIcon, and no behaviour of its own.
 */
using UnityEngine;
using BattleExtension;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleExtension.Formulas;
using HeroUI;
using HeroUI.Widgets;
using HeroUI.Presenter.Objects;

namespace BattleView
{
	public class UnitsPrediction : UIHandler 
	{
		public UISprite DecimateIcon;
	}
}
