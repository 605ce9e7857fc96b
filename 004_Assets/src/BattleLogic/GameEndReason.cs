/*
 * Why a game ended: Surrender (0) or Won (1).
 */
namespace BattleLogic {
    public enum GameEndReason {
        Surrender,
        Won
    }
}
