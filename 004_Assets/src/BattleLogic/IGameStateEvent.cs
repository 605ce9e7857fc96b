/*
 * Visitor-pattern event; Accept hands the event to the visitor passed in.
 */
namespace BattleLogic {
    public interface IGameStateEvent {
        void Accept(IGameStateVisitor visitor);
    }
}
