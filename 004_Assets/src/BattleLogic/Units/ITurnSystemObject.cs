/*
 * Object whose turn can be checked, finished and restarted.
 */
namespace BattleLogic.Units {
    public interface ITurnSystemObject {
        bool IsTurnOver();
        void FinishTurn();
        void NewTurn();
    }
}
