/*
 * Declares the calls the battle makes on the mission context's HUD, from setup with results and
 * the crushing victory widget, through turns and unit counts, to the victory result;
 * UnityContextBattleHud implements each one as an abstract member.
 */
namespace BattleView
{
    // The HUD of the battle's mission context: players, victory conditions, placement limits, retreat.
    public interface IContextBattleHud
    {
        void Setup(BattleResultsInfo resultsInfo, CrushingVictoryWidget crushingVictoryWidget);
        void SetUnitsConstraints(int playerIndex, int minUnits, int maxUnits);
        BattleContextPlayerInfo GetPlayerInfo(int playerIndex);
        BattleStartState GetStartState();
        string GetRetreatDescription();
        void StartBattle();
        void ChangeTurn(int playerIndex, bool isHuman);
        void UnitPlaced(int playerIndex);
        void UnitRemoved(int playerIndex);
        void UnitKilled(int playerIndex);
        void ShowVictoryConditionsResult();
    }
}
