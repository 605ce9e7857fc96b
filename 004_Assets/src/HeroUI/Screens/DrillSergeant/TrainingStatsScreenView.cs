/*
 * Stats subcategory view; it toggles its game object and provides the anchor under which the
 * regiment stats view is built.
 */
using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.Barracks;

namespace HeroUI.Screens.DrillSergeant
{
	public class TrainingStatsScreenView : UIWidget<TrainingStatsScreenView>
	{
		public Transform RegimentStatsPosition;

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void ShowStatIncrease(IStatPresenter stat)
		{
			int diff = stat.Value - stat.PrevValue;
			string text = "+" + diff.ToString();
			if (stat.IsPercentage)
				text += "%";
		}
	}
}
