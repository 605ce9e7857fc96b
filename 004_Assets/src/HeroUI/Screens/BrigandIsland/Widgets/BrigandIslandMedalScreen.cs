/*
 * Shows the medal results after a brigand island battle. SetupMedalScreen gives each of the medal
 * widgets (bronze, silver, gold) a display state from ComputeDisplayState and a pick callback. The
 * tap-to-continue button appears only once every widget in Medals reports selected. Tapping it
 * hides the screen, and hiding destroys its GameObject, then the send callback runs. Awake makes
 * every panel that has a TweenAlpha start fully transparent.
 */
using System;
using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.BrigandIsland;


namespace HeroUI.Screens.BrigandIsland.Widgets
{
    public class BrigandIslandMedalScreen : BaseScreenView
    {
        public BrigandIslandMedalWidget[] Medals;
        public UIGrid medalTable;
        public UIButton TapToContinue;
        public BrigandIslandMedalAnimation AnimSequence;

        /// <summary>
        /// off means not earned, pickedUp means already earned according to the level's Medal
        /// count, and needPickUp means earned in this battle but not yet collected.
        /// </summary>
        public enum DisplayState
        {
            off,
            pickedUp,
            needPickUp
        }

        private BattleView.BattleResultsInfo resultsInfo;

        /// <summary>
        /// A medal's position in this array is its rank, which is compared against the level's
        /// Medal count.
        /// </summary>
        public static readonly string[] MEDALS_ID = new string[3]{"bronze", "silver", "gold"};

        protected override void Awake()
        {
            base.Awake();
            // Inactive children are included, so panels that are switched on later also start
            // fully transparent.
            foreach (var panel in gameObject.GetComponentsInChildren<TweenAlpha>(true)) {
                var target = panel.gameObject.GetComponent<UIPanel>();
                if (target != null) {
                    target.alpha = 0f;
                }
            }
        }

        public void SetupMedalScreen(BattleView.BattleResultsInfo resultsInfo, Hero.Network.FinishBattlePayload payload, IPVSELevelPresenter pvseLevel, Action send)
        {
            this.resultsInfo = resultsInfo;

            // The continue handler hides first, which destroys this screen, and only then calls
            // send when it is set.
            TapToContinue.onClick.Add(new EventDelegate(() => {
                Hide();
                if (send != null) {
                    send();
                }
            }));
            AddMedals(resultsInfo, payload, pvseLevel);
            // This sets the initial state; OnRegimentPicked updates it after each pick.
            TapToContinue.gameObject.SetActive(IsAllPicked());
            Show();
        }

        public void StartAnimationSequence()
        {
            AnimSequence.ShowMedal();
        }

        protected override void OnShow()
        {
        }

        protected override void OnHide()
        {
            gameObject.SetActive(false);
            Destroy(gameObject); // we don't need this screen anymore, clean it so it can't interfere with other view
        }

        private void AddMedals(BattleView.BattleResultsInfo info, Hero.Network.FinishBattlePayload payload, IPVSELevelPresenter pvseLevel)
        {
            // The performance goals for each medal are read by medal id from the current mission.
            var mission = GameFlowManager._CurrentMission;
            // Bounded by both arrays, so any Medals entries beyond the three ids get no setup.
            for (int i = 0; i < Medals.Length && i < MEDALS_ID.Length; i++) {
                var widget = Medals[i];
                string medal = MEDALS_ID[i];
                var perf = mission.GetPerformanceIndicator(medal);

                widget.Show(resultsInfo, payload, medal, ComputeDisplayState(i, info, perf, medal, pvseLevel), OnRegimentPicked);
            }
        }

        private void OnRegimentPicked()
        {
            TapToContinue.gameObject.SetActive(IsAllPicked());
        }

        private bool IsAllPicked()
        {
            bool allPicked = true;
            // Every entry in Medals is checked; with an empty array the result is true.
            for (int i = 0; i < Medals.Length; i++) {
                allPicked = allPicked && Medals[i].IsSelected();
            }
            DebugLog.Info("All picked? {0}", allPicked);
            return allPicked;
        }

        private DisplayState ComputeDisplayState(int index, BattleView.BattleResultsInfo info, ParsedPerformanceDescription perf, string medal, IPVSELevelPresenter pvseLevel)
        {   
            // A level Medal value of 2 marks bronze (0) and silver (1) as pickedUp, and gold is
            // checked against this battle's result.
            BrigandIslandMedalScreen.DisplayState res = pvseLevel.Medal > index ? DisplayState.pickedUp : DisplayState.off;
            // Without results or a performance description the medal stays off.
            if (res != DisplayState.pickedUp && info != null && perf != null) {
                bool goal = false;
                // A limit of -1 means that goal does not exist, and a missing goal counts as
                // fulfilled.
                bool goalTurns = perf.turnLimit > -1;
                bool goalLosses = perf.lossLimit > -1;
                // A goal is met when turns played or units lost do not exceed the limit: a turn
                // limit of 10 with 8 turns played gives 2 >= 0, so it is met.
                bool goalFulfilledTurns = (perf.turnLimit - info.GetTurnsPlayed() >= 0);
                bool goalFulfilledLosses = (perf.lossLimit - info.GetUnitsLost() >= 0);
                bool reallyFulfilledTurns = goalTurns ? goalFulfilledTurns : true;
                bool reallyFulfilledLosses = goalLosses ? goalFulfilledLosses : true;
                // Operator 0 needs either goal and every other value needs both: with a loss limit
                // of 3, 5 units lost and no turn limit, OR gives a medal while AND does not.
                switch (perf.conditionOperator) {
                    case 0: // or
                        goal = reallyFulfilledLosses ? true : reallyFulfilledTurns;
                        break;
                    default: // and
                        goal = reallyFulfilledLosses ? reallyFulfilledTurns : false;
                        break;
                }
                res = goal ? DisplayState.needPickUp : DisplayState.off;

                DebugLog.Warning("Medal: {0} operator: {1} TurnLimit: {2} ({3}) LossLimit: {4} ({5}) result: {6}", medal, perf.conditionOperator, perf.turnLimit, info.GetTurnsPlayed(), perf.lossLimit, info.GetUnitsLost(), res);
            }

            return res;
        }
    }
}
