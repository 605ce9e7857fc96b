using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.Barracks;
using HeroUI.Widgets;

namespace HeroUI.Screens.General
{
    /// <summary>
    /// A regiment's stats as the barracks, the drill sergeant and the unit info popup show them: its header
    /// (name, rank, class, xp) over the list of its stats.
    /// </summary>
    public class RegimentStatsScreen
    {
        private RegimentStatsHeaderWidget _header;
        private RegimentStatsListWidget _statsList;

        public RegimentStatsScreen(RegimentStatsHeaderWidget header, IUnityResourceInstantiator uiFactory, RegimentStatsListWidget statsList)
        {
            _header = header;
            _statsList = statsList;
            _statsList.Init(uiFactory);
        }

        public bool ShowRecoveringStacksize
        {
            get { return _statsList.ShowRecoveringStacksize; }
            set { _statsList.ShowRecoveringStacksize = value; }
        }

        public IDictionary<StatType, ARegimentStatWidget> StatWidgets
        {
            get { return _statsList.StatWidgets; }
        }

        public void LoadRegiment(IRegimentPresenter regiment)
        {
            _header.ShowRegiment(regiment);
            _statsList.ShowRegiment(regiment);
        }

        public void SetStats(IStatsPresenter stats)
        {
            _statsList.SetStats(stats);
        }

        public void ShowStatUpgradeAnimation(IStatsPresenter prevComparedStats)
        {
            _statsList.ShowStatUpgradeAnimation(prevComparedStats);
        }
    }
}
