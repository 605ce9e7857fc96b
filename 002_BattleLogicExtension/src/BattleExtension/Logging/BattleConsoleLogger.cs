/*
 * Receives game state events and passes each back through Accept, so the event selects the Visit
 * overload for its own type. A turn change also passes each of its effects through this same
 * visitor. Only the turn-change overload acts on what it receives; every other overload returns
 * without doing anything.
 */
using BattleLogic;

namespace BattleExtension.Logging
{
    /// <summary>
    /// Has no fields, so one instance can handle any number of events in any order.
    /// </summary>
    public class BattleConsoleLogger : IGameStateVisitor, IGameStateEventListener, Immutable
    {
        public BattleConsoleLogger()
		{
		}      
        
        #region IGameStateEventListener implementation

        public void Visit (UnitAttackedEvent attack)
        {
        }
        
        public void Visit (UnitMovedEvent move)
        {
        }
        
        public void Visit (TurnChangedEvent move)
        {
            // Each effect is handed this visitor in the order Effects yields them; an empty
            // collection ends the visit at once.
            foreach(var e in move.Effects)
                e.Accept(this);
        }
        
        public void Visit (GameEndedEvent gameEnded)
        {
        }
        
        public void Visit (SequenceEvent move)
        {
        }
        
        #endregion

        #region Visitor implementation

        /// <summary>
        /// May be reached directly from OnGameStateEvent or as one of a turn change's effects.
        /// </summary>
        public void Visit (PushedBackEvent pb)
        {
        }

        #endregion

        #region IGameStateEventListener implementation

        /// <summary>
        /// Entry point from the event source. There is no type switch here: the event's Accept is
        /// handed this object and chooses the Visit overload, so a new event kind needs its own
        /// overload in this class.
        /// </summary>
        public void OnGameStateEvent(IGameStateEvent gameEvent)
        {
            gameEvent.Accept(this);
        }
        
        #endregion

        #region Visitor implementation

        /// <summary>
        /// These overloads handle ability and effect events, which can arrive either directly or
        /// through a turn change's effect list.
        /// </summary>
        public void Visit (LanceDancedEvent gameEvent)
        {
        }
        
        public void Visit (NovaEvent gameEvent)
        {
        }
        
        public void Visit (HealEffectEvent gameEvent)
        {
        }
        
        public void Visit (FireEffectActivatedEvent gameEvent)
        {
        }
        
        public void Visit (FireEffectDeactivatedEvent gameEvent)
        {
        }
        
        public void Visit (DamageReceivedEvent gameEvent)
        {
        }
        
        public void Visit (RainOfFireEvent gameEvent)
        {
        }
        
        public void Visit (UnitAddedEvent gameEvent)
        {
        }

        public void Visit (UnitRemovedEvent gameEvent)
        {
        }
        
        public void Visit (RetributionEvent gameEvent)
        {
        }
        
        public void Visit (CollectItemEvent gameEvent)
        {
        }
        
        public void Visit (ExplodeEvent gameEvent)
        {
        }
        
        public void Visit (MortarEvent gameEvent)
        {
        }
        
        public void Visit (DualShotEvent gameEvent)
        {
        }
        
        public void Visit (AttackedEmptyTileEvent gameEvent)
        {
        }
        
        public void Visit (CripplingShotEvent gameEvent)
        {
        }
        
        public void Visit (FuriousWhirlwindEvent gameEvent)
        {
        }
        
        public void Visit (BuffChangedEvent gameEvent)
        {
        }
        
        public void Visit (BonusPostMultiplierChangedEvent gameEvent)
        {
        }
        
        public void Visit (CounteredEvent gameEvent)
        {
        }
        
        public void Visit (ChainLightingEvent gameEvent)
        {
        }
        
        public void Visit (MonsterSlayerEvent gameEvent)
        {
        }
        
        public void Visit (LockEvent gameEvent)
        {
        }
        
        public void Visit (TreeOfHealingEvent gameEvent)
        {
        }
        
        public void Visit (TreeHealedEvent gameEvent)
        {
        }
        
        public void Visit (DevourEvent gameEvent)
        {
        }
        
        public void Visit (SlamEvent gameEvent)
        {
        }
        
        public void Visit (DeviousStrikeEvent gameEvent)
        {
        }
        
        public void Visit (WeaknessEvent gameEvent)
        {
        }
        
        public void Visit (TreeOfCorruptionEvent gameEvent)
        {
        }
        
        public void Visit (TreeCorruptedEvent gameEvent)
        {
        }
        
        public void Visit (BloodFrenzyActivatedEvent gameEvent)
        {
        }
        
        #endregion
    }
}
