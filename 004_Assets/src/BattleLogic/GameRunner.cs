/*
 * Runner that moves a game forward one Step per call.
 */
namespace BattleLogic {
    public interface GameRunner  {
        void Step();
    }
}
