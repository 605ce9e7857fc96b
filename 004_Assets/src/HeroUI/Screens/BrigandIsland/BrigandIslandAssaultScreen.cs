/*
 * Builds and runs the assault view for the current PVSE level. OnEntry makes one AssaultButtonData
 * per battle in the level preview and passes them to the view. It then wires each widget button to
 * OnSelectWidget and selects the widget at the WonBattles position, which is the next battle to
 * fight. Selecting a widget shows only that widget's content, fills it as a preview for battles
 * with Level data or as a tooltip for the current battle's mission, and refreshes the info panel.
 * The battle button starts the mission whose id is the presenter's ShireId, and a state-change
 * timeout moves the UI to the open state once access is Open.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using System;

namespace HeroUI.Screens.BrigandIsland
{
    public class BrigandIslandAssaultScreen : BrigandIslandSubScreen
    {
        /// <summary>
        /// Per-battle record built in OnEntry: Index is the position in the level's battle list,
        /// Level is filled for every battle except the current one, and Mission only for the
        /// current one.
        /// </summary>
        public class AssaultButtonData
        {
            public int Index
            {
                get;
                set;
            }

            public PVSEMetaDataBattle Level
            {
                get;
                set;
            }

            public IMissionPresenter Mission
            {
                get;
                set;
            }
        }

        /// <summary>
        /// One entry per battle of the current level, rebuilt on every OnEntry and indexed by the
        /// same index as view.CurrentWidgets.
        /// </summary>
        private AssaultButtonData[] _assaultButtonDatas;
        /// <summary>
        /// Index of the highlighted widget; -1 means none, so the first OnSelectWidget call after
        /// entry is never skipped by its same-index guard.
        /// </summary>
        private int _currentSelected = -1;
        /// <summary>
        /// Index of the battle equal to WonBattles; it stays -1 when WonBattles is not below the
        /// battle count, and then no preview shows an unlock label.
        /// </summary>
        private int _indexOfMission = -1;

        public BrigandIslandAssaultScreen(ScreenServices services, BrigandIslandScreen mainScreen) : base(services, mainScreen)
        {
        }

        private BrigandIslandAssaultScreenView view
        {
            get
            {
                return _view as BrigandIslandAssaultScreenView;
            }
        }

        protected override string ResolveAssetPath()
        {
            return LoadingConstants.BRIGAND_ISLAND_ASSAULT_SUB_PANEL;
        }

        protected override void InjectViewDelegates()
        {
            // Only the battle button is wired here; if the view has none, the screen cannot start
            // a battle.
            var internalView = _view as BrigandIslandAssaultScreenView;
            if (internalView.BattleButton != null) {
                internalView.BattleButton.onClick.Add(new EventDelegate(() => { StartBattle(); }));
            }
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // Both indices are reset before rebuilding so that the selection at the end of OnEntry
            // runs even if the same index was selected before.
            _currentSelected = -1;
            _indexOfMission = -1;

            IPVSEPresenter pvsePresenter = _services.ViewPresenter.PVSEPresenter;
            IPVSELevelPresenter currentLevel = pvsePresenter.GetLevel(pvsePresenter.CurrentLevelId);
            IMissionPresenter currentMission = _services.ViewPresenter.GetMission(GetMissionId());

            _assaultButtonDatas = new AssaultButtonData[currentLevel.LevelPreviewData.battles.Count];
            for (int i = 0; i < _assaultButtonDatas.Length; i++) {
                // WonBattles acts as the index of the next battle: with 2 battles won out of 5,
                // battles 0 and 1 are won, battle 2 is current and battles 3 and 4 are later ones.
                var isCurrentBattle = pvsePresenter.WonBattles == i;

                _assaultButtonDatas[i] = new AssaultButtonData {
                    Index = i,
                    Level = pvsePresenter.WonBattles == i ? null : currentLevel.LevelPreviewData.battles[i],  //only next battle isn't locked
                    Mission = isCurrentBattle ? currentMission : null         //only next battle has a basic mission object
                };

                if (isCurrentBattle) {
                    _indexOfMission = i;
                }
            }

            // The loop below reads view.CurrentWidgets after this call, so the view must have
            // created its widgets from this data by then.
            view.LoadBattleAndPreviews(ScreenServices.Instance.Missions, pvsePresenter, currentLevel, _assaultButtonDatas, pvsePresenter.StateTimer, _services.PopupFactory);

            for (int i = 0; i < view.CurrentWidgets.Length && i < _assaultButtonDatas.Length; i++) {
                var button = view.CurrentWidgets[i];
                if (button.Button != null) {
                    // The first flag is true for battles after the current one and the second for
                    // battles already won: with WonBattles 2, index 3 gets (true, false), index 1
                    // gets (false, true) and index 2 gets (false, false).
                    button.SetupWidget(i > pvsePresenter.WonBattles, i < pvsePresenter.WonBattles);
                    // Copying the loop variable gives each click lambda its own index instead of
                    // the loop's final value.
                    int index = i;
                    // Clearing first keeps handlers from piling up when the screen is entered
                    // again.
                    button.Button.onClick.Clear();
                    button.Button.onClick.Add(new EventDelegate(() => { OnSelectWidget(button, index); }));
                }
            }
            // WonBattles must be a valid index into CurrentWidgets here, because it is used
            // without a bounds check.
            OnSelectWidget(view.CurrentWidgets[pvsePresenter.WonBattles], pvsePresenter.WonBattles);
        }

        private void OnSelectWidget(BrigandIslandAssaultButtonStateWidget widget, int index)
        {
            // Clicking the widget that is already selected, or one without content, does nothing.
            if (index != _currentSelected && widget.CurrentWidget != null) {

                _currentSelected = index;

                // Every widget, not only the selected one, is touched here, so each must have a
                // non-null CurrentWidget.
                for (int i = 0; i < view.CurrentWidgets.Length; i++) {
                    view.CurrentWidgets[i].CurrentWidget.gameObject.SetActive(i == index);
                    view.CurrentWidgets[i].Select(i == index);
                }

                AssaultButtonData data = _assaultButtonDatas[index];

                if (widget.CurrentWidget is BattleMissionPreviewWidget && data.Level != null) {
                    BattleMissionPreviewWidget previewWidget = widget.CurrentWidget as BattleMissionPreviewWidget;
                    // With OnlyOnEnable, NGUI updates the preview's anchors when the widget is
                    // enabled rather than every frame.
                    previewWidget.AnchorUpdateStrategy = UIRect.AnchorUpdate.OnlyOnEnable;
                    ScreenServices.Instance.Missions.ShowMissionBriefingPreview(previewWidget, data.Level, index);
                    // The unlock label flag is true only for battles before the current one.
                    previewWidget.ShowUnLockLabel(index < _indexOfMission, index);
                }
                else if (widget.CurrentWidget is BattleMissionTooltipWidget && data.Mission != null) {
                    ScreenServices.Instance.Missions.ShowMissionBriefingToolip(widget.CurrentWidget as BattleMissionTooltipWidget, data.Mission, index);
                }

                IPVSEPresenter pvsePresenter = _services.ViewPresenter.PVSEPresenter;
                // The info panel is refreshed with the current level on every change of selection.
                view.InfoWidget.UpdateWidget(pvsePresenter.GetLevel(pvsePresenter.CurrentLevelId));
            }
        }

        private string GetMissionId()
        {
            return _services.ViewPresenter.PVSEPresenter.ShireId;
        }

        private void StartBattle()
        {
            IPVSEPresenter pvsePresenter = _services.ViewPresenter.PVSEPresenter;
            _services.ActionPresenter.StartMission(GetMissionId());
        }

        public override void OnStateChangeTimeout()
        {
            DebugLog.Info("AssaultScreen.OnStateChangeTimeout");
            IPVSEPresenter pvsePresenter = _services.ViewPresenter.PVSEPresenter;

            // Any access state other than Open leaves this screen as it is.
            if (pvsePresenter.AccessState == PVSEAccessState.Open) {
                DebugLog.Info("AssaultScreen.OnStateChangeTimeout. Switching to Open State");
                _services.UIStateMachine.OpenBrigandIslandState(State.BrigandIslandOpen);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
