/*
 * Delivers game state events to subscribed listeners, or collects them while batching. Batching
 * nests: each StartBatching opens a new SequenceEvent level, EmitEvent appends to the innermost
 * one, and StopBatching closes that level and returns its events to the caller instead of
 * delivering them. Every StartBatching therefore needs a matching StopBatching.
 */
using System.Collections.Generic;

namespace BattleLogic
{
	public delegate void OnGameStateEvent(IGameStateEvent gameEvent);

    public class GameStateEventDispatcher
    {
		public event OnGameStateEvent GameStateEvent;

        private bool batching;

        private delegate void UnsubscribeEventListener();
		private Dictionary<IGameStateEventListener, UnsubscribeEventListener> unsubscribers;

		public GameStateEventDispatcher()
		{
			unsubscribers = new Dictionary<IGameStateEventListener, UnsubscribeEventListener>();
		}
		
		public void Subscribe(IGameStateEventListener listener)
		{
			OnGameStateEvent gameStateEventDelegate = listener.OnGameStateEvent;
			GameStateEvent += gameStateEventDelegate;
			// The closure holds the exact delegate that was added, so UnSubscribe removes that
			// subscription.
			UnsubscribeEventListener unsubscribe = () => { GameStateEvent -= gameStateEventDelegate; };
			unsubscribers[listener] = unsubscribe;
		}
		
		public void UnSubscribe(IGameStateEventListener listener)
		{
			// For a listener that was never subscribed, the dictionary indexer throws
			// KeyNotFoundException.
			unsubscribers[listener]();
		}



		private List<SequenceEvent> batchedEventLevels = new List<SequenceEvent>();
		private int batchedEventsLevel;
		
		public void StartBatching()
		{
			batching = true;
			batchedEventsLevel++;
			batchedEventLevels.Add(new SequenceEvent());
		}

        public SequenceEvent StopBatching()
		{
			batchedEventsLevel--;
			var events = batchedEventLevels[batchedEventsLevel];
			batchedEventLevels.Remove(events);

			if (batchedEventsLevel == 0)
			{
				batching = false;
			}

			return events;
		}
        /// <summary>
        /// Emits an event. In case there is a GameEvent listener, it also sends the events
        /// to that listener.
        /// </summary>
        public void EmitEvent(IGameStateEvent gameEvent)
        {
			// When nothing is subscribed and no batching is active, the event is dropped.
			if (!batching && GameStateEvent != null)
			{
				GameStateEvent(gameEvent);
			}
			else if (batching)
			{
				batchedEventLevels[batchedEventsLevel - 1].Events.Add(gameEvent);
			}
        }
    }
}
