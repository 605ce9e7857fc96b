/*
 * Defines the events a battle emits, each handing itself through Accept to the matching
 * IGameStateVisitor.Visit overload. Simple events only carry fields set by their constructors.
 * Composite events wrap a SequenceEvent; TurnChangedEvent, PushedBackEvent and RainOfFireEvent
 * scan it once when constructed, so it must be complete before they are built. UnitMovedEvent
 * computes its Path at construction, either the two endpoints of a teleport or a movement search
 * on the board. Damage events keep a typed DamagePart breakdown that their getters read back.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Units;
using BattleLogic.Tiles;


namespace BattleLogic
{
    /// <summary>
    /// Immutable pair of a damage category and its amount; damage events carry a sequence of these
    /// as the breakdown of their total.
    /// </summary>
    public struct DamagePart
    {
        private readonly DamagePartType type;
        private readonly int amount;

        public DamagePart(DamagePartType type, int amount)
        {
            this.type = type;
            this.amount = amount;
        }

        public DamagePartType Type
        {
            get { return this.type; }
        }

        public int Amount
        {
            get { return this.amount; }
        }
    }

    /// <summary>
    /// Returned from Attack.
    /// </summary>
    public class UnitAttackedEvent : IGameStateEvent
    {
        // null if invoked by some other means (like scripting or events)
        public BaseUnit Attacker;
        public BaseUnit Defender;
        public int Damage;
        public DamageType Type;
        public bool Critical;
        public bool DefenderDied;
        /// <summary>
        /// Left null by the constructor; the damage-part getters below enumerate it, so whoever
        /// builds the event must assign it before they are read.
        /// </summary>
        public IEnumerable<DamagePart> DamageParts = null;

        public UnitAttackedEvent(BaseUnit attacker, BaseUnit defender, int damage, DamageType type, bool critical,
            bool defenderDied)
        {
            Attacker = attacker;
            Defender = defender;
            Damage = damage;
            Critical = critical;
            DefenderDied = defenderDied;
            Type = type;
        }

        /// <summary>
        /// BaseDamage, CritDamage and CappedDamage each return the Amount of the first part of
        /// their type; when none matches, FirstOrDefault gives a default DamagePart, whose Amount
        /// is 0.
        /// </summary>
        public int BaseDamage
        {
            get
            {
                return DamageParts.FirstOrDefault(x => x.Type == DamagePartType.Base).Amount;
            }
        }

        public int CritDamage
        {
            get
            {
                return DamageParts.FirstOrDefault(x => x.Type == DamagePartType.Critical).Amount;
            }
        }

        public int CappedDamage
        {
            get
            {
                return DamageParts.FirstOrDefault(x => x.Type == DamagePartType.Capped).Amount;
            }
        }

        /// <summary>
        /// Double dispatch: the static type of this selects the Visit overload, so each event class
        /// needs its own Accept and the visitor a matching overload.
        /// </summary>
        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// Records a unit being placed on a tile.
    /// </summary>
    public class UnitAddedEvent : IGameStateEvent
    {
        public BaseUnit Unit;
        public ITile Tile;

        public UnitAddedEvent(BaseUnit unit, ITile tile)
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
    /// Carries only the removed unit; no tile is recorded.
    /// </summary>
    public class UnitRemovedEvent : IGameStateEvent
    {
        public BaseUnit Unit;

        public UnitRemovedEvent(BaseUnit unit)
        {
            Unit = unit;
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class UnitMovedEvent : IGameStateEvent
    {
        /// <summary>
        /// Declared as TileObject, so path reconstruction below runs only when the object is a
        /// BaseUnit; otherwise Path stays null.
        /// </summary>
        public TileObject Unit;
        public ITile Source, Destination;
        public List<ITile> Path;
        public bool Teleport;

        public UnitMovedEvent(TileObject unit, ITile source, ITile destination, Board board, bool teleport = false)
        {
            Unit = unit;
            Source = source;
            Destination = destination;
            Teleport = teleport;

            // A teleport path is just the two endpoints, with no intermediate tiles.
            if (teleport)
            {
                Path = new List<ITile> { Source, Destination };
            }
            else
            {
                // note: most actions register actual path during decision
                // making process. This code is still active if the move is
                // called artificially and no path exists.
                ReconstructPath(board);
            }
        }

        /// <summary>
        /// Runs a movement BFS from Source limited to the unit's MovementRange, filling visited
        /// with tile-to-tile links that ReconstructPath then follows from Source to Destination to
        /// list the tiles in order.
        /// </summary>
        private void ReconstructPath(Board board)
        {
            if (Unit is BaseUnit)
            {
                var u = Unit as BaseUnit;
                var bfs = new MovementBFSIgnoringCurrentTile(u);
                var visited = new Dictionary<ITile, ITile>();

                bfs.Start(Source, u.MovementRange, board, visited);
                Path = new List<ITile>();
                foreach (var tile in bfs.ReconstructPath(Source, Destination, visited))
                {
                    Path.Add(tile);
                }
                // Makes the path start at Source even when the reconstructed sequence leaves out
                // the start tile.
                if (Path[0] != Source)
                    Path.Insert(0, Source);
            }
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// Summarises a turn change: the player, plus the EffectEvent items copied out of the turn's
    /// sequence.
    /// </summary>
    public class TurnChangedEvent : IGameStateEvent
    {
        public BaseHeroPlayer Player;
        public List<EffectEvent> Effects;
        /// <summary>
        /// No access modifier, so private; only the filtered Effects list is exposed.
        /// </summary>
        SequenceEvent Events;

        public TurnChangedEvent(BaseHeroPlayer player, SequenceEvent events)
        {
            Player = player;
            Events = events;

            Effects = new List<EffectEvent>();

            // Effects is filled once here, so events added to the sequence later do not appear in
            // it.
            foreach (var e in events.Events)
            {
                var resp = e as EffectEvent;

                if (resp != null)
                    Effects.Add(resp);
            }
        }


        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }

    }

    public class GameEndedEvent : IGameStateEvent
    {
        public BaseHeroPlayer Winner;
        public GameEndReason Reason;

        /// <summary>
        /// Reason defaults to GameEndReason.Won when the caller gives none.
        /// </summary>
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

    /// <summary>
    /// Ordered container of events; the composite events below wrap one and some scan it on
    /// construction.
    /// </summary>
    public class SequenceEvent : IGameStateEvent
    {
        public List<IGameStateEvent> Events;
        public SequenceEvent()
        {
            this.Events = new List<IGameStateEvent>();
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class PushedBackEvent : IGameStateEvent
    {
        public SequenceEvent Events;
        public BaseUnit Attacker;
        public BaseUnit Defender;
        public UnitAttackedEvent Attack;
        public UnitMovedEvent AttackerMove;
        public UnitMovedEvent DefenderMove;

        public PushedBackEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;

            // Classifies the sequence: an attack made by the caster sets Attack and Defender; a
            // move of the caster sets AttackerMove and any other unit's move sets DefenderMove.
            // Later matches overwrite earlier ones, and fields with no match stay null.
            foreach (var evt in events.Events)
            {
                // check attack
                var attack = evt as UnitAttackedEvent;
                if(attack != null && attack.Attacker == Attacker) {
                    Attack = attack;
                    Defender = attack.Defender;
                }

                // check move
                var move = evt as UnitMovedEvent;
                if(move != null) {
                    if(move.Unit == Attacker) AttackerMove = move;
                    else DefenderMove = move;
                }
            }
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// Keeps the caster and its sequence as they are; no sub-events are extracted.
    /// </summary>
    public class RetributionEvent : IGameStateEvent
    {
        public SequenceEvent Events;
        public BaseUnit Attacker;

        public RetributionEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// Same shape as RetributionEvent: caster plus unprocessed sequence.
    /// </summary>
    public class NovaEvent : IGameStateEvent
    {
        public SequenceEvent Events;
        public BaseUnit Attacker;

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

    /** Events happending in the game based on TurnChanges */

    public abstract class EffectEvent : IGameStateEvent
    {
        /// <summary>
        /// Abstract, so every effect subclass overrides Accept and the visitor receives its
        /// concrete type.
        /// </summary>
        public abstract void Accept(IGameStateVisitor visitor);
    }

    /// <summary>
    /// Healing applied at a village: hit points restored and, from soldiersHealed, the soldier
    /// count.
    /// </summary>
    public class VillageEffectHealedEvent : EffectEvent
    {
        public BaseUnit Unit;
        public int Hitpoints;
        public int Soldiers;

        public VillageEffectHealedEvent(BaseUnit unit, int hitpoints, int soldiersHealed)
        {
            Unit = unit;
            Hitpoints = hitpoints;
            Soldiers = soldiersHealed;
        }

        public override void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// A fire effect placed on a tile for a unit, with a count of Turns.
    /// </summary>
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

    /// <summary>
    /// Damage dealt by fire; unlike UnitAttackedEvent, the breakdown is passed in through the
    /// constructor.
    /// </summary>
    public class FireDamageReceivedEvent : EffectEvent
    {
        public BaseUnit Defender;
        public int Damage;
        public bool DefenderDied;
        public IEnumerable<DamagePart> DamageParts;

        public FireDamageReceivedEvent(BaseUnit defender, int damage,
            bool defenderDied, IEnumerable<DamagePart> damageParts)
        {
            Defender = defender;
            Damage = damage;
            DefenderDied = defenderDied;
            DamageParts = damageParts;
        }

        /// <summary>
        /// Same typed lookup as UnitAttackedEvent.CappedDamage; 0 when no Capped part is present.
        /// </summary>
        public int CappedDamage {
            get
            {
                return DamageParts.FirstOrDefault(x => x.Type == DamagePartType.Capped).Amount;
            }
        }

        public override void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// Collects the EffectEvent items of the sequence into FireEffects once at construction, as
    /// TurnChangedEvent does with Effects.
    /// </summary>
    public class RainOfFireEvent : IGameStateEvent
    {
        public SequenceEvent Events;
        public BaseUnit Attacker;
        public List<EffectEvent> FireEffects;

        public RainOfFireEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;

            FireEffects = new List<EffectEvent>();

            foreach (var e in events.Events)
            {
                var resp = e as EffectEvent;

                if (resp != null)
                    FireEffects.Add(resp);
            }
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
