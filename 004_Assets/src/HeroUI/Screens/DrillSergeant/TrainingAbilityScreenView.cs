/*
 * View holding the header, title and description labels and an abilities view; Show and Hide
 * toggle its game object.
 */
using UnityEngine;
using HeroUI.Widgets;
using HeroUI.Screens.Barracks;


namespace HeroUI.Screens.DrillSergeant
{
	public class TrainingAbilityScreenView : UIWidget<TrainingAbilityScreenView>
	{
		public RegimentStatsHeaderWidget UnitHeaderWidget;

		public UILabel TitlePrefixLabel;
		public UILabel TitleLabel;
		public UILabel DescriptionLabel;

		public RegimentAbilitiesScreenView AbilitiesView;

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
