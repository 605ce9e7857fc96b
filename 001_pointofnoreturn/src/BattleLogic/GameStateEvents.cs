/*
 * Dispatches game state events through a visitor: each event's Accept passes itself to the Visit
 * overload for its own type, so a handler reacts per event kind without casting. Listeners receive
 * events through OnGameStateEvent, which matches the shape of the OnGameStateEvent delegate.
 */
using BattleLogic.Tiles;
using BattleLogic.Units;

namespace BattleLogic{
	public interface IGameStateEvent
	{
		void Accept(IGameStateVisitor visitor);
	}

	public delegate void OnGameStateEvent (IGameStateEvent gameEvent);

	/// <summary>
	/// Adding an event type means adding an overload here, and every class implementing this
	/// interface must then implement it too.
	/// </summary>
	public interface IGameStateVisitor
	{
        void Visit(UnitAttackedEvent gameEvent);
        void Visit(UnitMovedEvent gameEvent);
        void Visit(TurnChangedEvent gameEvent);
        void Visit(GameEndedEvent gameEvent);
        void Visit(SequenceEvent gameEvent);
        void Visit(PushedBackEvent gameEvent);
        void Visit(LanceDancedEvent gameEvent);
        void Visit(NovaEvent gameEvent);
        void Visit(VillageEffectHealedEvent gameEvent);
        void Visit(FireEffectActivatedEvent gameEvent);
        void Visit(FireEffectDeactivatedEvent gameEvent);
        void Visit(FireDamageReceivedEvent gameEvent);
        void Visit(RainOfFireEvent gameEvent);
        void Visit(UnitAddedEvent gameEvent);
        void Visit(UnitRemovedEvent gameEvent);
        void Visit(RetributionEvent gameEvent);
	}
	
	public interface IGameStateEventListener : Immutable
	{
		void OnGameStateEvent (IGameStateEvent gameEvent);
	}
	
}
