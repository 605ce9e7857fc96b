/*
 * Holds a nova's caster as Attacker and its whole event sequence, unfiltered, and dispatches
 * itself to the visitor's NovaEvent overload.
 */
using BattleLogic.Units;

namespace BattleLogic
{
    public class NovaEvent : IGameStateEvent
    {
        public BaseUnit Attacker;

        public SequenceEvent Events;

        public NovaEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
