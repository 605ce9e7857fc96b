/*
 * Events describing battle actions, each handed to IGameStateVisitor through Accept. Most compound
 * actions wrap the SequenceEvent of their causal events together with the acting unit. Several
 * constructors scan that sequence once to expose its key parts directly: PushedBackEvent picks out
 * the attack and the two moves, MonsterSlayerEvent the first attack and the chain lightning, and
 * MortarEvent builds an ordered list of tile hits. These derived fields are set at construction
 * only, so later changes to the sequence do not update them.
 */
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.StatsModifiers;

namespace BattleLogic
{
    /// <summary>
    /// Item and Unit are public fields for the creator to fill in; the constructor leaves them
    /// null.
    /// </summary>
    public class CollectItemEvent : IGameStateEvent
    {
        public TileItem Item;
        public BaseUnit Unit;

        public CollectItemEvent()
        {
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// TurnChangedEvent collects these from a turn's top-level events into its Explosions list.
    /// </summary>
    public class ExplodeEvent : IGameStateEvent
    {
        public SequenceEvent Events;
        public BaseUnit Attacker;

        public ExplodeEvent(BaseUnit caster, SequenceEvent events)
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
    /// Keeps the caller's list of lists exactly as given, with no flattening or checks.
    /// </summary>
    public class ChainLightingEvent : IGameStateEvent
    {
        public List<List<IGameStateEvent>> Events;
        public BaseUnit Attacker;

        public ChainLightingEvent(BaseUnit caster, List<List<IGameStateEvent>> events)
        {
            Events = events;
            Attacker = caster;
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class CounteredEvent : IGameStateEvent
    {
        public SequenceEvent Events;
        public BaseUnit Attacker;

        public CounteredEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;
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
            // Later matches overwrite earlier ones: the last attack made by the caster sets Attack
            // and Defender, and the last move of any unit other than the caster becomes
            // DefenderMove, even if that unit is not the defender. Fields with no match stay null.
            foreach (var ev in events.Events)
            {
                UnitAttackedEvent attack = ev as UnitAttackedEvent;
                if (attack != null && attack.Attacker == Attacker)
                {
                    Attack = attack;
                    Defender = attack.Defender;
                }

                UnitMovedEvent move = ev as UnitMovedEvent;
                if (move != null)
                {
                    if (move.Unit == Attacker)
                    {
                        AttackerMove = move;
                    }
                    else
                    {
                        DefenderMove = move;
                    }
                }
            }
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class LanceDancedEvent : PushedBackEvent
    {
        public LanceDancedEvent(BaseUnit caster, SequenceEvent events) : base(caster, events)
        {
        }

        /// <summary>
        /// Overriding Accept makes the visitor receive the LanceDancedEvent overload instead of the
        /// PushedBackEvent one.
        /// </summary>
        public override void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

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

    public class MonsterSlayerEvent : IGameStateEvent
    {
        public SequenceEvent Events;
        public BaseUnit Attacker;
        public UnitAttackedEvent Attack;
        public ChainLightingEvent LightningEvent;


        public MonsterSlayerEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;
            // FirstOrDefault yields null when no event of that type exists, so Attack and
            // LightningEvent can both be null.
            Attack = Events.Events.FirstOrDefault((IGameStateEvent ev) => ev is UnitAttackedEvent) as UnitAttackedEvent;
            LightningEvent = Events.Events.FirstOrDefault((IGameStateEvent ev) => ev is ChainLightingEvent) as ChainLightingEvent;
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }

    }

    /// <summary>
    /// The base unit attacks all units in its range.
    /// Base unit only attacks directly its current target.
    /// 
    /// The whole part that is affected is:
    /// 1. Target unit (receives X damage)
    /// 2. Units in range (receive Y damage)
    /// 
    /// Concept: we attack a tile in the destination and deal damage to everything in range. This is the
    /// target tile and the cross around it (range 1). 
    /// Units in the target will receive X damage, units receive Y damage, everywhere empty tiles are hit.
    /// </summary>
    public class MortarEvent : IGameStateEvent
    {
        public MortarEvent(BaseUnit caster, ITile target, SequenceEvent events, bool waitsForReload) : base()
        {
            Events = events;
            Attacker = caster;
            Target = target;
            WaitsForReload = waitsForReload;
            // BuildHits reads Events and Target, so it must run after both are assigned.
            BuildHits();
        }

        public SequenceEvent Events { get; private set; }     // List of causual events that constitute the attack
        public BaseUnit Attacker { get; private set; }        // The caster that attacked the target
        public ITile Target { get; private set; }             // The target that was attacked
        public List<MortarHit> Hits { get; private set; }     // Direct connection between Hits and the events
        public bool WaitsForReload { get; private set; }      // Reload or pick up something?

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Hits follows the sequence: each unit attack becomes a hit on the defender's tile, each
        /// empty-tile attack becomes a hit without a unit, and other event types are skipped. A
        /// unit hit on Target is moved to the front, so Hits[0] is the direct hit whenever a unit
        /// stood there; with two such hits, the later one ends up first. Example: attacks on side
        /// tile A, target T and side tile B give [T, A, B]. An empty-tile hit on Target keeps its
        /// place in sequence order.
        /// </summary>
        private void BuildHits()
        {
            Hits = new List<MortarHit>();
			foreach (var ev in Events.Events)
            {
                UnitAttackedEvent attackEvent = ev as UnitAttackedEvent;
                AttackedEmptyTileEvent emptyTileEvent = ev as AttackedEmptyTileEvent;
                if (attackEvent != null)
                {
                    // Takes the defender's CurrentTile when this event is built, not a tile stored
                    // in the attack event.
                    MortarHit hit = new MortarHit(attackEvent.Defender.CurrentTile, attackEvent);
                    if (attackEvent.Defender.CurrentTile.Equals(Target))
                    {
                        Hits.Insert(0, hit);
                    }
                    else
                    {
                        Hits.Add(hit);
                    }
				}
                else if (emptyTileEvent != null)
                {
                    Hits.Add(new MortarHit(emptyTileEvent.Tile));
                }
            }
		}

		public class MortarHit
        {
            /// <summary>
            /// HitUnit stays null for a hit on an empty tile.
            /// </summary>
            public MortarHit(ITile target, UnitAttackedEvent hitUnit = null)
			{
				this.Target = target;
                this.HitUnit = hitUnit;
			}
            
            /// <summary>
            /// Just a convenience access
            /// </summary>
            public UnitAttackedEvent HitUnit { get; private set; }

            /// <summary>
            /// The tile that the mortar hits
            /// </summary>
			public ITile Target { get; private set; }
		}
	}

    public class DualShotEvent : IGameStateEvent
    {
        public SequenceEvent Events;
        public BaseUnit Attacker;

        public DualShotEvent(BaseUnit caster, SequenceEvent events)
        {
            Events = events;
            Attacker = caster;
        }

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class BuffChangedEvent : IGameStateEvent
    {
        public IStatsModifier Buff;
        public BaseUnit Unit;
        public bool WasAdded;

        public BuffChangedEvent(BaseUnit unit, IStatsModifier buff, bool wasAdded)
        {
            Unit = unit;
            Buff = buff;
            WasAdded = wasAdded;
        }

        public virtual void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
