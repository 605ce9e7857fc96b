/*
 * Wraps a furious whirlwind's caster and the whole sequence of events it produced, picking out no
 * sub-event, for visitors to handle.
 */
using BattleLogic.Units;

namespace BattleLogic
{
    public class FuriousWhirlwindEvent : IGameStateEvent
    {
        public BaseUnit Attacker;

        public SequenceEvent Events;

        public FuriousWhirlwindEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
