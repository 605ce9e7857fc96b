/*
 * Delegate with the same signature as IGameStateEventListener.OnGameStateEvent.
 */
namespace BattleLogic {
    public delegate void OnGameStateEvent(IGameStateEvent gameEvent);
}
