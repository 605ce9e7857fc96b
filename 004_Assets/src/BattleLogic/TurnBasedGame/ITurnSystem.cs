/*
 * Turn order for a player type: the current player, advancing, a turn-over check and a turn count.
 * Two handlers expose the moments before and after a turn changes.
 */
namespace BattleLogic.TurnBasedGame {
    public interface ITurnSystem<Player> {
        Player CurrentPlayer();
        void NextPlayer();
        bool TurnOver();
        int CurrentTurn();
        // OnTurnChanged
        EventHandler<ITurnSystem<Player>> OnTurnChangedEventHandler { get; }
        /// <summary>
        /// Handler for the moment before the turn changes, as opposed to OnTurnChangedEventHandler.
        /// </summary>
        EventHandler<ITurnSystem<Player>> OnTurnWillChangeEventHandler { get; }
    }
}
