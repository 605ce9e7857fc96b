using System.Collections.Generic;
using BattleExtension.Logging;
using Hero.Network;
using HeroUI.Presenter;
using HeroUI.Rewards;
using HeroUI.Screens.BrigandIsland.Widgets;

namespace BattleView
{
    // The end of a mission started by the game flow: shows the battle's results, sends them to the backend and shows
    // the rewards it gives (the redeemable of the request's uuid) on the result screen, whose confirm button goes back
    // to the world map. A brigand island battle's results are sent from its medal screen, once the player has given
    // each medal won to one of the battle's regiments.
    public class GameflowEndBehaviour : UnityBattleEndBehaviour
    {
        private ABattleResultScreen _resultScreenPrefab;
        private ABattleResultScreen _resultScreen;
        private TimerController _timer;

        /// <summary>
        /// trackingLogger isn't kept.
        /// </summary>
        public void Load(ABattleResultScreen resultScreenPrefab, TrackingLogger trackingLogger)
        {
            _resultScreenPrefab = resultScreenPrefab;
        }

        /// <summary>
        /// Must run before Finish, which shows the screen created here.
        /// </summary>
        public override void Setup(TimerController timer)
        {
            _timer = timer;
            _resultScreen = _resultScreenPrefab.DuplicateIntoUIRoot<ABattleResultScreen>();
            _resultScreen.Load();
        }

        public override void Finish(BattleResultsInfo resultsInfo)
        {
            // Results show at once; rewards reach the screen later, in the send callback.
            _resultScreen.Show(resultsInfo, _timer, null);

            var mission = GameFlowManager._CurrentMission;
            var gameModel = GameFlowManager._Instance.GameModel;
            // A new uuid on each Finish; the reward is later looked up in the user's redeemables
            // under it. isVictory is true only when the winner is Human.
            var payload = new FinishBattlePayload
            {
                uuid = System.Guid.NewGuid().ToString(),
                shireId = mission._ShireId,
                missionId = mission._MissionId,
                battleResults = new BattleResultsPayload { isVictory = resultsInfo.GetWinner() is BattleExtension.Human }
            };
            var message = new FinishBattle(IdentityPreferences.GetIdentity("userId", null), payload);

            System.Action send = delegate()
            {
                // The callback reads the redeemable from the session held by gameModel.
                GameFlowManager._NetworkPopupSender.SendWithDiff(message, gameModel, delegate()
                {
                    var token = new RewardToken();
                    ParsedRewardToken redeemable;
                    gameModel.User.ParsedUserSession.user.redeemables.TryGetValue(payload.uuid, out redeemable);
                    // A missing redeemable gives an empty token, so the screen still gets a
                    // rewards call.
                    token.LoadTokenFromConfig(string.Empty, redeemable ?? new ParsedRewardToken(), new RewardActionExecutor());
                    token.RedeemRewards();

                    _resultScreen.OnRewardsReceived(token.Rewards);
                });
            };

            if (mission.IsPVSE)
            {
                // each player's regiments (by player id, then regiment id), to which the medal screen adds the medals
                payload.battleResults.regiments = new Dictionary<string, Dictionary<string, BattleRegimentPayload>>();
                // A unit with the same player and regiment id as an earlier one overwrites it with
                // empty itemIds.
                foreach (var unit in resultsInfo.GetUnits().Values)
                {
                    if (!payload.battleResults.regiments.ContainsKey(unit.PlayerId))
                    {
                        payload.battleResults.regiments[unit.PlayerId] = new Dictionary<string, BattleRegimentPayload>();
                    }
                    payload.battleResults.regiments[unit.PlayerId][unit.Id] = new BattleRegimentPayload { itemIds = new List<string>() };
                }

                var pvse = GameFlowManager._ViewPresenter.PVSEPresenter;
                var medalScreen = ScreenServices.Instance.UiFactory.GetInstance<BrigandIslandMedalScreen>();
                // send is handed on here; the medal screen calls it once the medals are given.
                medalScreen.SetupMedalScreen(resultsInfo, payload, pvse.GetLevel(pvse.CurrentLevelId), send);
            }
            else
            {
                send();
            }
        }

        public override void Back()
        {
            GameFlowManager._Instance.LoadWorldMap();
        }
    }
}
