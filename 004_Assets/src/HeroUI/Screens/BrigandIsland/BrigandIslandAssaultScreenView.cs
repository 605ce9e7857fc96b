/*
 * Assault view of the island. It switches between a battle list and an info panel that acts as a
 * popup, and on load it builds one briefing widget per assault button. LoadBattleAndPreviews must
 * run before the info toggle is used, because turning info mode on hands this view to the popup
 * factory stored during the load. Loading picks the button layout whose battle count matches the
 * button data and creates the widgets once. On every call it refreshes the medal cell, the timer
 * and the time label.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Screens.BrigandIsland
{
    public class BrigandIslandAssaultScreenView : BrigandIslandSubScreenView, IPopup
    {
        public UIButton BattleButton;
        public GameObject PreviewAnchor;
        public BrigandIslandInfoWidget InfoWidget;
        public GameObject BattlesPanel;
        public GameObject ButtonOverlayInfo;
        public GameObject ButtonOverlayBattles;
        public UIButton InfoToggleButton;

        /// <summary>
        /// Alternative button layouts; the layout whose Battles length equals the number of button
        /// data entries is the one shown.
        /// </summary>
        public ButtonConfiguration[] BattlesConfig;

        [System.Serializable]
        public class ButtonConfiguration
        {
            public GameObject Root;
            public BrigandIslandAssaultButtonStateWidget[] Battles;
        }

        public BrigandIslandAssaultButtonStateWidget[] CurrentWidgets { get; private set; }

		// Medal
        public HeroUI.Screens.BrigandIsland.Widgets.BrigandIslandCell Medal;

        public UILabel TimeRemaining;

        public TimerWidget Timer;

        private IPopupFactory popupFactory;

        public void HandleInfoButtonPress()
        {
            SetInfoState(!infoState);

        }

        /// <summary>
        /// Info mode shows the info widget and the battles overlay and hides the battle panel and
        /// the info overlay; leaving it reverses all four. Only entering info mode registers this
        /// view as the current popup.
        /// </summary>
        private void SetInfoState(bool b)
        {
            infoState = b;

            InfoWidget.gameObject.SetActive(infoState);
            ButtonOverlayInfo.SetActive(!infoState);
            BattlesPanel.SetActive(!infoState);
            ButtonOverlayBattles.SetActive(infoState);

            if (infoState)
            {
                popupFactory.SetCurrentPopup(this);
            }
        }

        public void Close()
        {
            SetInfoState(false);
        }

        public bool IsShown { get { return infoState; } }

        public bool CanCloseWithBackButton { get { return infoState; } }

        /// <summary>
        /// Set after the first matching layout has its widgets built. Later loads only toggle the
        /// layout roots and refresh the labels.
        /// </summary>
        private bool _loaded;
        private bool infoState;
        public void LoadBattleAndPreviews(MissionServices service, IPVSEPresenter pvse, IPVSELevelPresenter level, BrigandIslandAssaultScreen.AssaultButtonData[] buttonDatas, int time, IPopupFactory popupFactory)
        {
            this.popupFactory = popupFactory;
            SetInfoState(false);
            for (int i = 0; i < BattlesConfig.Length; i++)
            {
                // For example, with three button data entries only a layout holding three battle
                // widgets becomes active, and every other layout is hidden.
                var active = BattlesConfig[i].Battles.Length == buttonDatas.Length;
                BattlesConfig[i].Root.SetActive(active);

                if (active && !_loaded)
                {
                    CurrentWidgets = BattlesConfig[i].Battles;
                    for (int j = 0; j < CurrentWidgets.Length && j < buttonDatas.Length; j++)
                    {
                        var button = CurrentWidgets[j];
                        var data = buttonDatas[j];

                        // Only the button at the index of the last battle in the level preview
                        // data gets a generated widget; with 4 battles that is index 3.
                        bool generate = j == level.LevelPreviewData.battles.Count - 1;
                        button.CurrentWidget = service.CreateMissionOrPreviewWidget(data, generate);

                        // Each briefing widget is parked hidden under the preview anchor, moved to
                        // its local origin and given unit scale.
                        button.CurrentWidget.transform.SetParent(PreviewAnchor.transform);
                        button.CurrentWidget.transform.localPosition = Vector3.zero;
                        button.CurrentWidget.transform.localScale = Vector3.one;
                        button.CurrentWidget.gameObject.SetActive(false);

                        (button.CurrentWidget as IMissionWidgetTooltip).MoveTooltip(button.Position);
                    }
                    _loaded = true;
                }
            }

            if (Medal != null)
            {
                Medal.Show(level, null, false, null);
            }
            if (Timer != null)
            {
                Timer.StartTimer(() => pvse.StateTimer);
            }
            if (TimeRemaining != null)
            {
                TimeRemaining.text = LocalizationManager.GetLocalizedString("BrigandIsland_Assault_TimeRemaining");
            }
        }
    }
}
