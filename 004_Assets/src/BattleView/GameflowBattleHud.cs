namespace BattleView
{
    // The context HUD of a mission started by the game flow: the two players' names, how many units each
    // may place, and the mission's crushing victory conditions as the battle goes on.
    public class GameflowBattleHud : UnityContextBattleHud
    {
        public string Player1Name;
        public string Player2Name;

        private CrushingVictoryWidget _crushingVictoryWidget;
        /// <summary>
        /// Indexed by player index, so only 0 and 1 are valid.
        /// </summary>
        private int[] _minUnits = new int[2];
        private int[] _maxUnits = new int[2];
        private int[] _placedUnits = new int[2];
        private int[] _turnsPlayed = new int[2];

        public override void Setup(BattleResultsInfo resultsInfo, CrushingVictoryWidget crushingVictoryWidget)
        {
            // resultsInfo isn't used; the widget reads its limits from the current mission.
            _crushingVictoryWidget = crushingVictoryWidget;
            _crushingVictoryWidget.SetInitialConditionsFromMission(GameFlowManager._CurrentMission);
        }

        public override void SetUnitsConstraints(int playerIndex, int minUnits, int maxUnits)
        {
            _minUnits[playerIndex] = minUnits;
            _maxUnits[playerIndex] = maxUnits;
        }

        public override BattleContextPlayerInfo GetPlayerInfo(int playerIndex)
        {
            return new BattleContextPlayerInfo { Name = playerIndex == 0 ? Player1Name : Player2Name };
        }

        // The human player (index 0) places the units.
        public override BattleStartState GetStartState()
        {
            if (_placedUnits[0] < _minUnits[0])
            {
                return BattleStartState.Invalid;
            }
            // With min 1 and max 5: 0 placed is Invalid, 3 is Valid, 5 is Full.
            return _placedUnits[0] >= _maxUnits[0] ? BattleStartState.Full : BattleStartState.Valid;
        }

        public override string GetRetreatDescription()
        {
            return "Battle_Retreat_Description";
        }

        // The conditions count from the first turn on; starting changes nothing here.
        public override void StartBattle()
        {
        }

        public override void ChangeTurn(int playerIndex, bool isHuman)
        {
            // Counted before the widget sees it, so the first turn passes 1.
            _turnsPlayed[playerIndex]++;
            _crushingVictoryWidget.UpdateTurnsPlayed(playerIndex, _turnsPlayed[playerIndex]);
        }

        public override void UnitPlaced(int playerIndex)
        {
            _placedUnits[playerIndex]++;
        }

        public override void UnitRemoved(int playerIndex)
        {
            // There is no floor at zero; each removal must pair with a placement.
            _placedUnits[playerIndex]--;
        }

        public override void UnitKilled(int playerIndex)
        {
            _crushingVictoryWidget.UnitKilled(playerIndex);
        }

        public override void ShowVictoryConditionsResult()
        {
            _crushingVictoryWidget.ShowIfFulfilled();
        }
    }
}
