/*
 * Bundles a crippling shot's sub-events, picking the caster's attack, its defender and a buff
 * change out of the sequence.
 */
using BattleLogic.Units;

namespace BattleLogic
{
    public class CripplingShotEvent : IGameStateEvent
    {
        public BaseUnit Attacker;

        public BaseUnit Defender;

        public UnitAttackedEvent Attack;

        public BuffChangedEvent Buff;

        public SequenceEvent Events;

        public CripplingShotEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;
            foreach (IGameStateEvent @event in events.Events)
            {
                UnitAttackedEvent unitAttackedEvent = @event as UnitAttackedEvent;
                // Only attacks made by the caster count, and the last such attack sets both Attack
                // and Defender. Buff takes the last BuffChangedEvent whatever unit it concerns.
                // Any of these fields stays null when nothing matches.
                if (unitAttackedEvent != null && unitAttackedEvent.Attacker == Attacker)
                {
                    Attack = unitAttackedEvent;
                    Defender = unitAttackedEvent.Defender;
                }
                BuffChangedEvent buffChangedEvent = @event as BuffChangedEvent;
                if (buffChangedEvent != null)
                {
                    Buff = buffChangedEvent;
                }
            }
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
