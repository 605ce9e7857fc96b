/*
 * Reports a turn change to the given player, together with the events it caused. The constructor
 * copies the effect and explosion events found at the top level of that sequence into Effects and
 * Explosions, keeping their order, while Events still holds everything. Events inside nested
 * sequences are not searched.
 */
using System.Collections.Generic;

namespace BattleLogic
{
	public class TurnChangedEvent : IGameStateEvent
	{
		public BaseHeroPlayer Player;
        public SequenceEvent Events;
        public List<EffectEvent> Effects;
        public List<ExplodeEvent> Explosions;

        public TurnChangedEvent(BaseHeroPlayer player, SequenceEvent events)
		{
			this.Player = player;
            this.Events = events;
            this.Effects = new List<EffectEvent>();
            this.Explosions = new List<ExplodeEvent>();
            foreach (var e in events.Events)
            {
                EffectEvent effect = e as EffectEvent;
                if (effect != null)
                {
                    this.Effects.Add(effect);
                }
                ExplodeEvent explode = e as ExplodeEvent;
                if (explode != null)
                {
                    this.Explosions.Add(explode);
                }
            }
		}

        public void Accept(IGameStateVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
