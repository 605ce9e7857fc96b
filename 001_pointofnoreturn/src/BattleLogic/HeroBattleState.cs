using BattleLogic.Units;
using System;
using System.Collections.Generic;
using HeroLinq;
using BattleLogic.Tiles;
using BattleLogic;

namespace BattleLogic
{
	/*
	 * Encapsulates that particular state of the game at a certain point in time. This includes the state of the battlefield Board and the players that are fighting on it
	 * Contains information about:
	 * - Current state of the board (the minutia)
	 * - Current state of the players (how many units each one has) [note that the state of the units are described by the Board]
	 * - Pending damages to units
	 * - State of the Random Number Generator
	 */
	[Serializable]
	public class HeroBattleState
	{
		static TypeCloner<HeroBattleState> clonner = new TypeCloner<HeroBattleState>();

		public HeroBattleState (Board board, IList<BaseHeroPlayer> players, DetRNG rng = null, GameStateEventDispatcher eventDispatcher = null)
		{
			Board = board;
			Players = players;
			OnTurnWillChangeEventHandler = new EventHandler<HeroBattleState> ();
			OnTurnChangedEventHandler = new EventHandler<HeroBattleState> ();
			// The scheduler must exist before EventDispatcher is assigned, because the setter
			// passes the dispatcher on to it.
			FireDamageScheduler = new DamageOnUnitScheduler (eventDispatcher);
			EventDispatcher = eventDispatcher;
			// Without an RNG the state uses seed 0, so such games are reproducible.
			if (rng == null) {
				rng = new DetRNG (0);
			}
			RNG = rng;
		}

		/// <summary>
		/// This constructor sets no Board and keeps the given RNG as it is, even null.
		/// </summary>
		public HeroBattleState (IList<BaseHeroPlayer> players, DetRNG rng, GameStateEventDispatcher  eventDispatcher = null){
			Players = players;
			OnTurnWillChangeEventHandler = new EventHandler<HeroBattleState> ();
			OnTurnChangedEventHandler = new EventHandler<HeroBattleState> ();
			FireDamageScheduler = new DamageOnUnitScheduler (eventDispatcher);
			EventDispatcher = eventDispatcher;
			RNG = rng;
		}
		/*
		 * Basic properties of a game state
		 */

		public Board Board { get; set; }

		public IList<BaseHeroPlayer> Players { get; set; }

		public DamageOnUnitScheduler FireDamageScheduler { get; set; }

		public DetRNG RNG { get; private set; }


		GameStateEventDispatcher eventDispatcher;

		public GameStateEventDispatcher EventDispatcher {
			get{ return eventDispatcher; }

			set
			{
				// Assigning a new dispatcher passes it to the scheduler and every unit of every
				// current player; units added later do not get it from here.
				if (eventDispatcher != value) {
					eventDispatcher = value;
					FireDamageScheduler.EventDispatcher = value;
					//Don't forget to give it to all the other guys that have their reference to the EventDispatcher
					foreach (var player in Players) {
						foreach (var unit in player.Units) {
							unit.EventDispatcher = value;
						}
					}
				}
			}
		}


		EventHandler<HeroBattleState> _OnTurnWillChangeEventHandler;

		public EventHandler<HeroBattleState> OnTurnWillChangeEventHandler {
			get {
				return _OnTurnWillChangeEventHandler;
			}
			set {
				_OnTurnWillChangeEventHandler = value;
			}
		}

		EventHandler<HeroBattleState> _OnTurnChangedEventHandler;

		public EventHandler<HeroBattleState> OnTurnChangedEventHandler {
			get {
				return _OnTurnChangedEventHandler;
			}
			set {
				_OnTurnChangedEventHandler = value;
			}
		}

		#region Modifiers
		/*
		 * Extracts the information of the player that can move at the moment of a certain game state
		 */

		public BaseHeroPlayer CurrentPlayer ()
		{
			return Players [playerIndex % Players.Count];
		}
		/* 
		 * Provides the same semantics as the "turn over" metaphor. This can also be thought of like the machine waiting for the user to stop moving his pieces in the board.
		 * If a player has still pending actions at the moment he gives the turn, this can cause accidental behaviour in the game.
		 */

		public bool TurnOver ()
		{
			return CurrentPlayer ().Units.All (unit => unit.IsTurnOver ());
		}


		int playerIndex = 0;

		/// <summary>
		/// The dispatcher is detached before cloning so the copy and its units carry none, then put
		/// back on this state.
		/// </summary>
		public object Clone ()
		{
			var oldDispatcher = EventDispatcher;
			EventDispatcher = null;
			var newState = clonner.CloneType (this);
			EventDispatcher = oldDispatcher;
			return newState;
		}

		/// <summary>
		/// Builds a new list rather than editing the old one, so holders of the previous list still
		/// see the surrendered player.
		/// </summary>
		public void Surrender (BaseHeroPlayer surrenderedPlayer)
		{
			Players = Players.Where (player => player != surrenderedPlayer).ToList ();
		}
		/*
		 * Change the state of the game from one turn to another, this is an important phase.
		 * This triggers the application of the pending fire damages, and the transfer of control between players.
		 * 
		 */

		public void NextPlayer ()
		{
			playerIndex++;
			// Events raised by the will-change handlers and fire damages are collected and sent
			// inside the TurnChangedEvent instead of one by one.
			if (EventDispatcher != null) {
				EventDispatcher.StartBatching ();
			}
			OnTurnWillChangeEventHandler.Trigger (this);
			FireDamageScheduler.ApplyDamages ();
			FireDamageScheduler.Clear ();
			if (EventDispatcher != null) {
				var pendingEvents = EventDispatcher.StopBatching();
				var changedEvent = new TurnChangedEvent(CurrentPlayer(), pendingEvents);
				EventDispatcher.EmitEvent(changedEvent);
			}

			OnTurnChangedEventHandler.Trigger (this);
		}


		/*
		 * Provides a quick way to extract the number of turns that we want to limit the game to (Protection Mode)
		 */
		public int CurrentTurn ()
		{
            return playerIndex;
		}

		#endregion

	}
}
