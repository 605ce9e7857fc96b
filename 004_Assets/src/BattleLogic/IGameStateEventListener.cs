/*
 * Listener that gets each game-state event through OnGameStateEvent.
 */
namespace BattleLogic {
    public interface IGameStateEventListener {
        void OnGameStateEvent(IGameStateEvent gameEvent);
    }
}
