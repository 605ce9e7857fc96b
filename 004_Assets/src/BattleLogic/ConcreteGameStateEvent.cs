/*
 * Defines the game-state events raised by battle effects and named abilities, each handed to a
 * visitor through Accept, which calls the Visit overload chosen by the static type of this. Most
 * ability events take the SequenceEvent of sub-events the ability produced and, in their
 * constructors, pick out the entries a visitor needs. Some keep every entry of one type in
 * sequence order, and others keep only the last one. Only the direct entries of the sequence's
 * Events list are inspected. EffectEvent is the shared base for heal, damage and fire effects, so
 * a type test for EffectEvent catches all of them.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic
{
    public class HealEffectEvent : EffectEvent
    {
        public BaseUnit Unit;

        public int Hitpoints;

        /// <summary>
        /// Filled from the constructor's soldiersHealed argument.
        /// </summary>
        public int Soldiers;

        public HealEffectEvent(BaseUnit unit, int hitpoints, int soldiersHealed) : base()
        {
            Unit = unit;
            Hitpoints = hitpoints;
            Soldiers = soldiersHealed;
        }

        /// <summary>
        /// Overrides EffectEvent.Accept so that the visitor's HealEffectEvent overload is the one
        /// bound.
        /// </summary>
        public override void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class DamageReceivedEvent : EffectEvent
    {
        public BaseUnit Defender;

        /// <summary>
        /// Damage is stored as passed in and is not computed from DamageParts, so keeping the two
        /// consistent is up to whoever builds the event.
        /// </summary>
        public int Damage;

        public bool DefenderDied;

        public IEnumerable<DamagePart> DamageParts;

        public DamageReceivedEventType Type;

        /// <summary>
        /// Reads the Amount of the first part in DamageParts whose type is Capped, scanning the
        /// sequence again on every access.
        /// </summary>
        public int CappedDamage => DamageParts.FirstOrDefault((DamagePart x) => x.Type == DamagePartType.Capped).Amount;

        public DamageReceivedEvent(DamageReceivedEventType type, BaseUnit defender, int damage, bool defenderDied, IEnumerable<DamagePart> damageParts)
        {
            Type = type;
            Defender = defender;
            Damage = damage;
            DefenderDied = defenderDied;
            DamageParts = damageParts;
        }

        public override void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class TreeHealedEvent : IGameStateEvent
    {
        public BaseUnit Healer;
        public SequenceEvent Events;
        public List<HealEffectEvent> Heals;

        /// <summary>
        /// Collects every HealEffectEvent in the sequence, in order, into Heals, while other
        /// entries stay only in Events. An empty sequence leaves Heals empty rather than null.
        /// </summary>
        public TreeHealedEvent(BaseUnit healer, SequenceEvent events)
        {
            Healer = healer;
            Events = events;
            Heals = new List<HealEffectEvent>();
            foreach (var item in events.Events)
            {
                // The as-cast yields null for any other event type, so those entries are skipped.
                var heal = item as HealEffectEvent;
                if (heal != null)
                {
                    Heals.Add(heal);
                }
            }
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class TreeCorruptedEvent : IGameStateEvent
    {
        public BaseUnit Corrupter;
        public SequenceEvent Events;
        public List<DamageReceivedEvent> Corruptions;

        /// <summary>
        /// Works like TreeHealedEvent: every DamageReceivedEvent in the sequence is copied, in
        /// order, into Corruptions.
        /// </summary>
        public TreeCorruptedEvent(BaseUnit corrupter, SequenceEvent events)
        {
            Corrupter = corrupter;
            Events = events;
            Corruptions = new List<DamageReceivedEvent>();
            foreach (var item in events.Events)
            {
                var corruption = item as DamageReceivedEvent;
                if (corruption != null)
                {
                    Corruptions.Add(corruption);
                }
            }
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class AttackedEmptyTileEvent : IGameStateEvent
    {
        public BaseUnit Unit;

        public ITile Tile;

        public AttackedEmptyTileEvent(BaseUnit unit, ITile tile)
        {
            Unit = unit;
            Tile = tile;
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// Accept is abstract so each subclass must override it. Because Visit(this) binds by the
    /// static type of this, only an override in the concrete class reaches that class's overload.
    /// </summary>
    public abstract class EffectEvent : IGameStateEvent
    {
        public abstract void Accept(IGameStateVisitor visitor);
    }

    public class FireEffectActivatedEvent : EffectEvent
    {
        public BaseUnit Unit;

        public ITile Tile;

        public int Turns;

        public FireEffectActivatedEvent(BaseUnit unit, ITile tile, int turns)
        {
            Unit = unit;
            Tile = tile;
            Turns = turns;
        }

        public override void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class FireEffectDeactivatedEvent : EffectEvent
    {
        public ITile Tile;

        public FireEffectDeactivatedEvent(ITile tile)
        {
            Tile = tile;
        }

        public override void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class LockEvent : IGameStateEvent
    {
        public SequenceEvent Events;

        public BaseUnit Attacker;

        public BaseUnit Target;

        /// <summary>
        /// The caster argument is stored as Attacker.
        /// </summary>
        public LockEvent(BaseUnit caster, BaseUnit target, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;
            Target = target;
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
    
    public class TreeOfHealingEvent : IGameStateEvent
    {
        public SequenceEvent Events;

        public BaseUnit Caster;

        public UnitAddedEvent UnitAddedEvent;

        /// <summary>
        /// Keeps the last UnitAddedEvent found in the sequence. If there is none, UnitAddedEvent
        /// stays null.
        /// </summary>
        public TreeOfHealingEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Caster = caster;
            foreach (IGameStateEvent @event in events.Events)
            {
                UnitAddedEvent unitAddedEvent = @event as UnitAddedEvent;
                if (unitAddedEvent != null)
                {
                    UnitAddedEvent = unitAddedEvent;
                }
            }
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class RainOfFireEvent : IGameStateEvent
    {
        public SequenceEvent Events;
        public BaseUnit Attacker;
        public List<EffectEvent> FireEffects;

        /// <summary>
        /// FireEffects takes every EffectEvent in the sequence. That includes heals and damage
        /// received as well as fire activation and deactivation, because all of them derive from
        /// EffectEvent.
        /// </summary>
        public RainOfFireEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;
            FireEffects = new List<EffectEvent>();
            foreach (IGameStateEvent @event in events.Events)
            {
                EffectEvent effectEvent = @event as EffectEvent;
                if (effectEvent != null)
                {
                    FireEffects.Add(effectEvent);
                }
            }
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class DevourEvent : IGameStateEvent
    {
        public BaseUnit Caster;

        public SequenceEvent Events;

        public UnitAttackedEvent AttackEvent;

        public HealEffectEvent HealEvent;

        /// <summary>
        /// Scans the sequence once, keeping the last UnitAttackedEvent as AttackEvent and the last
        /// HealEffectEvent as HealEvent. Either field stays null when the sequence has none of that
        /// type.
        /// </summary>
        public DevourEvent(BaseUnit caster, SequenceEvent events)
        {
            Caster = caster;
            Events = events;
            for (int i = 0; i < events.Events.Count; i++)
            {
                UnitAttackedEvent unitAttackedEvent = events.Events[i] as UnitAttackedEvent;
                if (unitAttackedEvent != null)
                {
                    AttackEvent = unitAttackedEvent;
                }
                HealEffectEvent healEffectEvent = events.Events[i] as HealEffectEvent;
                if (healEffectEvent != null)
                {
                    HealEvent = healEffectEvent;
                }
            }
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class SlamEvent : IGameStateEvent
    {
        public BaseUnit Caster;

        public SequenceEvent Events;

        public List<UnitAttackedEvent> Attacks;

        /// <summary>
        /// Unlike the single-attack events, keeps every UnitAttackedEvent in the sequence, in
        /// order.
        /// </summary>
        public SlamEvent(BaseUnit caster, SequenceEvent events)
        {
            Caster = caster;
            Events = events;
            Attacks = new List<UnitAttackedEvent>();
            for (int i = 0; i < events.Events.Count; i++)
            {
                UnitAttackedEvent unitAttackedEvent = events.Events[i] as UnitAttackedEvent;
                if (unitAttackedEvent != null)
                {
                    Attacks.Add(unitAttackedEvent);
                }
            }
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class DeviousStrikeEvent : IGameStateEvent
    {
        public BaseUnit Caster;

        public SequenceEvent Events;

        public UnitAttackedEvent Attack;

        /// <summary>
        /// Keeps only the last UnitAttackedEvent in the sequence as Attack, or null if there is
        /// none.
        /// </summary>
        public DeviousStrikeEvent(BaseUnit caster, SequenceEvent events)
        {
            Caster = caster;
            Events = events;
            for (int i = 0; i < events.Events.Count; i++)
            {
                UnitAttackedEvent unitAttackedEvent = events.Events[i] as UnitAttackedEvent;
                if (unitAttackedEvent != null)
                {
                    Attack = unitAttackedEvent;
                }
            }
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class WeaknessEvent : IGameStateEvent
    {
        public BaseUnit Caster;

        public SequenceEvent Events;

        public UnitAttackedEvent Attack;

        /// <summary>
        /// Uses the same selection as DeviousStrikeEvent: the last UnitAttackedEvent wins, and
        /// Attack is null when there is none.
        /// </summary>
        public WeaknessEvent(BaseUnit caster, SequenceEvent events)
        {
            Caster = caster;
            Events = events;
            for (int i = 0; i < events.Events.Count; i++)
            {
                UnitAttackedEvent unitAttackedEvent = events.Events[i] as UnitAttackedEvent;
                if (unitAttackedEvent != null)
                {
                    Attack = unitAttackedEvent;
                }
            }
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
    
    public class TreeOfCorruptionEvent : IGameStateEvent
    {
        public SequenceEvent Events;

        public BaseUnit Caster;

        public UnitAddedEvent UnitAddedEvent;

        /// <summary>
        /// Uses the same selection as TreeOfHealingEvent: the last UnitAddedEvent in the sequence,
        /// or null.
        /// </summary>
        public TreeOfCorruptionEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Caster = caster;
            foreach (IGameStateEvent @event in events.Events)
            {
                UnitAddedEvent unitAddedEvent = @event as UnitAddedEvent;
                if (unitAddedEvent != null)
                {
                    UnitAddedEvent = unitAddedEvent;
                }
            }
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
    public class BloodFrenzyActivatedEvent : IGameStateEvent
    {
        /// <summary>
        /// This lower-case field holds the unit passed to the constructor and is the event's only
        /// data.
        /// </summary>
        public BaseUnit unit;

        public BloodFrenzyActivatedEvent(BaseUnit unit)
        {
            this.unit = unit;
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
