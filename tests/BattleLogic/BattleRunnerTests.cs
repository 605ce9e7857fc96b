using System.Linq;
using BattleExtension.Enumerations;
using BattleExtensions.Runner;
using Xunit;

namespace Tests.BattleLogic
{
    // The game's own runner: BattleRunner.Init builds the battle from the definition, the units are placed on their
    // spawn tiles the way BattleRunnerView.PlaceUnits does, then it is played by the AIs.
    [Collection("Battle")]
    public class BattleRunnerTests
    {
        [Fact]
        public void BattleRunnerPlaysTheJsonBattleWithAIsToAWinner()
        {
            var runner = Start(PlayerTypes.FastGreedyAI, PlayerTypes.AntiRangedAI);

            runner.Run(2000);

            Assert.True(runner.IsOver());
            var loser = runner.GetPlayers().Single(p => p != runner.Game.Winner());
            Assert.Empty(loser.Units);
            Assert.NotEmpty(runner.Game.Winner().Units);
        }

        private static BattleRunner Start(PlayerTypes red, PlayerTypes blue)
        {
            var definition = new Battle(red, blue).Definition;
            var runner = new BattleRunner();
            runner.Init(definition, new BattleExtension.Factories.BattleFactory());
            var playerIndex = 0;
            foreach (var player in definition.Players)
            {
                var unitIndex = 0;
                foreach (var unit in player.Units)
                {
                    var spawn = definition.Board.SpawnData.First(s => s.Player == playerIndex && s.Index == unitIndex);
                    runner.AddUnitToPlayer(playerIndex, runner.GetUnit(unit), runner.GetTile(spawn.X, spawn.Y));
                    unitIndex++;
                }
                playerIndex++;
            }
            return runner;
        }
    }
}
