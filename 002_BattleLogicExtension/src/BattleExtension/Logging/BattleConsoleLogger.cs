using BattleLogic;

namespace BattleExtension.Logging
{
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

        public void Visit (PushedBackEvent pb)
        {
        }

        #endregion

        #region IGameStateEventListener implementation

        public void OnGameStateEvent(IGameStateEvent gameEvent)
        {
            gameEvent.Accept(this);
        }
        
        #endregion

        #region Visitor implementation

        public void Visit (LanceDancedEvent gameEvent)
        {
        }
        
        public void Visit (NovaEvent gameEvent)
        {
        }
        
        public void Visit (VillageEffectHealedEvent gameEvent)
        {
        }
        
        public void Visit (FireEffectActivatedEvent gameEvent)
        {
        }
        
        public void Visit (FireEffectDeactivatedEvent gameEvent)
        {
        }
        
        public void Visit (FireDamageReceivedEvent gameEvent)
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
        
        #endregion
    }
}
