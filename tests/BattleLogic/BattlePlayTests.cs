using System.Linq;
using BattleExtension.Enumerations;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using Xunit;

namespace Tests.BattleLogic
{
    [Collection("Battle")]
    public class BattlePlayTests
    {
        [Theory]
        [InlineData(PlayerTypes.FastGreedyAI, PlayerTypes.AntiRangedAI)]
        [InlineData(PlayerTypes.DamagePreventionAI, PlayerTypes.AntiMagesAI)]
        [InlineData(PlayerTypes.AggressiveAI, PlayerTypes.StupidAI)]
        [InlineData(PlayerTypes.MCTS, PlayerTypes.StupidAI)]
        public void BattleFromJsonIsPlayedByAIsToAWinner(PlayerTypes red, PlayerTypes blue)
        {
            var battle = new Battle(red, blue);
            Assert.Equal(3, battle.State.Players[0].Units.Count);
            Assert.Equal(2, battle.State.Players[1].Units.Count);

            var runner = new HeroGameRunner(battle.Game, battle.Dispatcher);
            runner.Run(2000);

            AssertWonByKillingAll(battle);
        }

        [Fact]
        public void RandomRunnerPlaysTheBattleToAWinner()
        {
            var battle = new Battle(PlayerTypes.StupidAI, PlayerTypes.StupidAI);

            new RandomRunner(battle.Game, new System.Random(3)).Run(5000);

            AssertWonByKillingAll(battle);
        }

        [Fact]
        public void DamagePredictionMatchesTheDamageThenDealt()
        {
            var battle = new Battle(PlayerTypes.Human, PlayerTypes.Human);
            var board = battle.State.Board;
            var attacker = battle.UnitAt(0, 1);
            var defender = battle.UnitAt(6, 1);
            defender.Move(board.TileAt(3, 1), board);
            attacker.Move(board.TileAt(3, 1).ConnectedNeighbors().First(t => t.IsEmpty(board)), board);
            var attack = attacker.Abilities.OfType<AttackAbility>().Single();

            var prediction = attack.AllMinDamagePredictionsOn(attacker.CurrentTile, board)[defender];
            var hpBefore = defender.HP;
            attack.BuildActionTo(attacker.CurrentTile, new[] { defender.CurrentTile }, board).Apply(battle.State);

            Assert.InRange(hpBefore - defender.HP, prediction.Min, prediction.Max);
            Assert.Contains(prediction.MinDamageParts, part => part.Type == DamagePartType.Absorbed && part.Amount < 0);
        }

        private static void AssertWonByKillingAll(Battle battle)
        {
            var winner = battle.Game.Winner();
            Assert.NotNull(winner);
            Assert.NotEmpty(winner.Units);
            Assert.Empty(battle.State.Players.First(p => p != winner).Units);
        }
    }
}
