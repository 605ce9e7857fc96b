/*
 * Stats subcategory of the training unit area. It builds a regiment stats view under the given
 * anchor and wraps it in a RegimentStatsScreen that hides recovering stack size. It exposes that
 * screen's stat widgets so callers can flash single stats. ShowFor loads the regiment and then
 * sets its stats; a null regiment leaves the display unchanged.
 */
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using UnityEngine;
using System.Collections.Generic;
using HeroUI.Screens.Barracks;
using HeroUI.Screens.General;
using HeroUI.Widgets;

namespace HeroUI.Screens.DrillSergeant
{
	public class TrainingStatsScreen : ITrainingSubcategoryUnitScreen
	{
		private TrainingStatsScreenView _view;
		private RegimentStatsScreen _statsScreen;

		public TrainingStatsScreen(TrainingStatsScreenView view, IViewPresenter presenter, IUnityResourceInstantiator uiFactory) {
			_view = view;
			// Hidden at construction; TrainingUnitScreen shows it when stats are displayed.
			_view.Hide();	// this is already shown till the end but not hidden by default
			RegimentStatsScreenView sview = uiFactory.GetInstance<RegimentStatsScreenView>(_view.RegimentStatsPosition, Vector3.zero);
			sview.Initialize( uiFactory );
			_statsScreen = new RegimentStatsScreen(sview.StatsHeader, uiFactory, sview.StatsList);
			_statsScreen.ShowRecoveringStacksize = false;
		}

		public IDictionary<StatType, ARegimentStatWidget> StatWidgets {
			get {
				return _statsScreen.StatWidgets;
			}
		}

		public void ShowFor(IRegimentPresenter regiment, IUpgradePresenter upgrade = null) {
			if (regiment != null) {
				_statsScreen.LoadRegiment(regiment);
				RefreshStats(regiment);
			}
		}

		public void HideStatIncreaseWidget() {
			// not available yet
		}

		public void Show()
		{
			_view.Show();
		}

		public void Hide()
		{
			_view.Hide();
		}

		void RefreshStats(IRegimentPresenter regiment)
		{
			if (_statsScreen != null && regiment != null)
			{
				_statsScreen.SetStats(regiment.Stats);
			}
		}

		public void FlashStats(IEnumerable<StatType> stats) {
			// Stat types without a widget are skipped instead of being indexed.
			foreach (StatType stat in stats) {
                if(StatWidgets.ContainsKey(stat))
				    StatWidgets [stat].ShowFlash ();
			}
		}
	}
}
