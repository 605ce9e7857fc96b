/*
 * Event types passed to IGameStateVisitor through Accept, each calling the Visit overload for its
 * own type. GameEndedEvent names the winner and the reason, which defaults to Won, and
 * SequenceEvent groups events in order, as the dispatcher's batching produces them.
 */
using System.Collections.Generic;

namespace BattleLogic
{
    /// <summary>
    /// End of game
    /// </summary>
    public class GameEndedEvent : IGameStateEvent
    {
        public BaseHeroPlayer Winner;
        public GameEndReason Reason;
    
        public GameEndedEvent(BaseHeroPlayer winner, GameEndReason reason = GameEndReason.Won)
        {
            Winner = winner;
            Reason = reason;
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class SequenceEvent : IGameStateEvent
    {
        public List<IGameStateEvent> Events;

        public SequenceEvent()
        {
            Events = new List<IGameStateEvent>();
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
