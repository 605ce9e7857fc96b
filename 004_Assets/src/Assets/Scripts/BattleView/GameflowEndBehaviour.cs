using BattleExtension.Logging;
using HeroUI.Rewards;

namespace BattleView
{
    // The end of a mission started by the game flow: shows the battle's results and goes back to the world map.
    // The backend has no finish battle message, so no rewards come back to the result screen.
    public class GameflowEndBehaviour : UnityBattleEndBehaviour
    {
        private ABattleResultScreen _resultScreenPrefab;
        private ABattleResultScreen _resultScreen;
        private TimerController _timer;

        public void Load(ABattleResultScreen resultScreenPrefab, TrackingLogger trackingLogger)
        {
            _resultScreenPrefab = resultScreenPrefab;
        }

        public override void Setup(TimerController timer)
        {
            _timer = timer;
            _resultScreen = _resultScreenPrefab.DuplicateIntoUIRoot<ABattleResultScreen>();
            _resultScreen.Load();
        }

        public override void Finish(BattleResultsInfo resultsInfo)
        {
            _resultScreen.Show(resultsInfo, _timer, Back);
        }

        public override void Back()
        {
            GameFlowManager._Instance.LoadWorldMap();
        }
    }
}
