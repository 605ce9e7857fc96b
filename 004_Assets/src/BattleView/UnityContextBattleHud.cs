using UnityEngine;

namespace BattleView
{
    // The mission context's HUD as a view of the battle scene; the game's context HUD fills it in.
    public abstract class UnityContextBattleHud : MonoBehaviour, IContextBattleHud
    {
        public abstract void Setup(BattleResultsInfo resultsInfo, CrushingVictoryWidget crushingVictoryWidget);
        /// <summary>
        /// Members taking playerIndex act on that one player; minUnits and maxUnits are that
        /// player's unit limits.
        /// </summary>
        public abstract void SetUnitsConstraints(int playerIndex, int minUnits, int maxUnits);
        public abstract BattleContextPlayerInfo GetPlayerInfo(int playerIndex);
        public abstract BattleStartState GetStartState();
        public abstract string GetRetreatDescription();
        public abstract void StartBattle();
        public abstract void ChangeTurn(int playerIndex, bool isHuman);
        public abstract void UnitPlaced(int playerIndex);
        public abstract void UnitRemoved(int playerIndex);
        public abstract void UnitKilled(int playerIndex);
        public abstract void ShowVictoryConditionsResult();
    }
}
