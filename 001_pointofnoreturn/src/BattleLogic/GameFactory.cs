/*
 * Builds ready-made battles: a 7x7 board with two new players of the given types and a DetRNG
 * seeded with 0, so setups repeat run to run. SimpleBattleState and KillThemAllGame add five melee
 * units per side through AddUnits, while GameOfPlayers adds five ranged units per side.
 * EmptyGameState fills both seats with StupidAIExample.
 */
using HeroLinq;
using BattleLogic.Players;
using BattleLogic.Units;

namespace BattleLogic
{
	public class GameFactory
	{
		public GameFactory ()
		{
		}

		public static KillThemAllHeroGame KillThemAllGame(GameStateEventDispatcher eventDispatcher = null) {
			return new KillThemAllHeroGame (SimpleBattleState(eventDispatcher));
		}

		public static KillThemAllHeroGame GameOfPlayers<PlayerType>(GameStateEventDispatcher eventDispatcher = null) where PlayerType: BaseHeroPlayer, new() {
			var game = new KillThemAllHeroGame (StateWithPlayersOfType<PlayerType> (eventDispatcher));
			var state = game.CurrentState ();
			var board = state.Board;
			var player0 = state.Players.First ();
			var player1 = state.Players.Skip (1).First ();
			// Player0 fills x 0..4 at first coordinate 0 and player1 at first coordinate 2; no
			// event dispatcher is given to these units.
			for (int x=0; x < 5; x++) {
				new Units.SimpleRanged(player0, board.TileAt (0, x), board, 8, 10, 2, 1, UnitClass.Guardian);
				new Units.SimpleRanged(player1, board.TileAt (2, x), board, 8, 10, 2, 1, UnitClass.Guardian);
			}
			return game;
		}

		public static HeroBattleState SimpleBattleState(GameStateEventDispatcher eventDispatcher = null) {
			var state = EmptyGameState (eventDispatcher);
			AddUnits (state);
			return state;
		}

		public static void AddUnits(HeroBattleState battle) {
			var board = battle.Board;

			// Expects at least two players; player0 takes x 0..4 at first coordinate 0 and player1
			// at first coordinate 4, and the units get the battle's dispatcher.
			var player0 = battle.Players.First ();
			var player1 = battle.Players.ElementAt (1);
			for (int x = 0; x < 5; x++) {
				// The constructed units are not stored here; the results of new are discarded.
				new Units.SimpleMelee (player0, board.TileAt (0, x), board, 3, 10, 2, battle.EventDispatcher);
				new Units.SimpleMelee (player1, board.TileAt (4, x), board, 3, 10, 2, battle.EventDispatcher);
			}
		}


		public static HeroBattleState StateWithPlayers<PlayerA, PlayerB>(GameStateEventDispatcher eventDispatcher = null) where PlayerA: BaseHeroPlayer, new()
		where PlayerB: BaseHeroPlayer, new() {
			// Same board size and seed for every state built here, whatever player types are
			// chosen.
			var board = new Board (7, 7, 0);
			var player0 = new PlayerA ();
			var player1 = new PlayerB ();
			return new HeroBattleState (board, new BaseHeroPlayer[]{ player0, player1 }, new DetRNG (0), eventDispatcher);
		}

		public static HeroBattleState StateWithPlayersOfType<PlayerType>(GameStateEventDispatcher eventDispatcher = null) where  PlayerType:BaseHeroPlayer, new() {
			return StateWithPlayers<PlayerType, PlayerType>(eventDispatcher);
		}

		public static HeroBattleState  EmptyGameState(GameStateEventDispatcher eventDispatcher = null) {
			return StateWithPlayersOfType<StupidAIExample>(eventDispatcher);
		}
	}
}
