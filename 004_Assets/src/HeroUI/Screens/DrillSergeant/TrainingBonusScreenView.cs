/*
 * View with a stats header, a bonus label and a description label; Show and Hide toggle its game
 * object.
 */
using UnityEngine;
using HeroUI.Widgets;

namespace HeroUI.Screens.DrillSergeant
{
	public class TrainingBonusScreenView : UIWidget<TrainingBonusScreenView>
	{
		public RegimentStatsHeaderWidget UnitHeaderWidget;

		public UILabel BonusLabel;
		public UILabel Description;

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}
	}
}
