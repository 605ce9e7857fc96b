/*
 * Builds ready-made battles for tests and setup. StateWithPlayers is the base: a 7 by 7 board, a
 * DetRNG seeded with 0 so every run draws the same numbers, and one new player of each given type.
 * The other methods narrow the player types or add units. SimpleBattleState and KillThemAllGame
 * use two StupidAIExample players with five melee units per side, while GameOfPlayers uses the
 * requested player type with five ranged units per side.
 */
using BattleLogic.Players;
using BattleLogic.Tiles;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic
{
    /// <summary>
    /// Creates all logical units. Used for testing and setup
    /// </summary>
    public class GameFactory
    {
        public static KillThemAllHeroGame KillThemAllGame(GameStateEventDispatcher eventDispatcher = null)
        {
            return new KillThemAllHeroGame(SimpleBattleState(eventDispatcher));
        }

        public static KillThemAllHeroGame GameOfPlayers<PlayerType>(GameStateEventDispatcher eventDispatcher = null) where PlayerType : BaseHeroPlayer, new()
        {
            var game = new KillThemAllHeroGame(StateWithPlayersOfType<PlayerType>(eventDispatcher));
            var state = game.CurrentState();
            var board = state.Board;
            var player1 = state.Players.First();
            var player2 = state.Players.Skip(1).First();

            // The first coordinate is 0 for the first player and 2 for the second, and the second
            // coordinate runs from 0 to 4, so index 1 stays empty between the two lines.
            for (var i = 0; i < 5; i++)
            {
                new SimpleRanged(player1, board.TileAt(0, i), board, 8, 10, 2, 1, UnitClass.Guardian);
                new SimpleRanged(player2, board.TileAt(2, i), board, 8, 10, 2, 1, UnitClass.Guardian);
            }
            return game;
        }

        public static HeroBattleState SimpleBattleState(GameStateEventDispatcher eventDispatcher = null)
        {
            var state = EmptyGameState(eventDispatcher);
            AddUnits(state);
            return state;
        }

        public static void AddUnits(HeroBattleState battle)
        {
            var board = battle.Board;
            var player1 = battle.Players.First();
            // Needs at least two players. The units go at first coordinate 0 and 4 and second
            // coordinate 0 to 4, so the board must be at least five tiles along each axis, which
            // the 7 by 7 board satisfies.
            var player2 = battle.Players.ElementAt(1);
            for (var i = 0; i < 5; i++)
            {
                new SimpleMelee(player1, board.TileAt(0, i), board, 3, 10, 2, battle.EventDispatcher);
                new SimpleMelee(player2, board.TileAt(4, i), board, 3, 10, 2, battle.EventDispatcher);
            }
        }

        public static HeroBattleState StateWithPlayers<PlayerA, PlayerB>(GameStateEventDispatcher eventDispatcher = null) 
            where PlayerA : BaseHeroPlayer, new()
            where PlayerB : BaseHeroPlayer, new()
        {
            var board = new Board(7, 7);
			// Seed 0 makes every state built here replay the same random sequence.
			var rng = new DetRNG(0);
            var playerA = new PlayerA();
            var playerB = new PlayerB();

            var players = new BaseHeroPlayer[]
            {
                playerA,
                playerB
            };

            return new HeroBattleState(board, players, rng, eventDispatcher);
        }

        public static HeroBattleState StateWithPlayersOfType<PlayerType>(GameStateEventDispatcher eventDispatcher = null) 
            where PlayerType : BaseHeroPlayer, new()
        {
            return StateWithPlayers<PlayerType, PlayerType>(eventDispatcher);
        }

        public static HeroBattleState EmptyGameState(GameStateEventDispatcher eventDispatcher = null)
        {
            return StateWithPlayersOfType<StupidAIExample>(eventDispatcher);
        }
    }
}
