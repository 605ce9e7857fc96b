using System.IO;
using System.Linq;
using Alsanor.LitJSON;
using BattleExtension.Enumerations;
using BattleExtension.Replays;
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

        // A replay written by hand the way ReplayRecorder writes one (records of the actions as the units stand before
        // each one; recording itself is off in the game), played back as BattleRunnerView.ReplayTurn does.
        [Fact]
        public void ReplayReproducerPlaysAHandWrittenReplayToItsEnd()
        {
            var runner = Start(PlayerTypes.Replay, PlayerTypes.Replay);
            var records = new Records();
            records.AddRecord("move", Move(0, 1, 3, 1));
            records.AddRecord("move", Move(0, 3, 3, 3));
            records.AddRecord("move", Move(1, 2, 2, 2));
            records.AddRecord("move", Move(6, 1, 4, 1));
            records.AddRecord("move", Move(6, 3, 5, 3));
            records.AddRecord("attack", Attack(3, 1, 4, 1));
            var sequence = new SequenceRecord { SourceX = 3, SourceY = 3 };
            sequence.Records.AddRecord("move", Move(3, 3, 4, 2));
            sequence.Records.AddRecord("attack", Attack(3, 3, 4, 1));
            records.AddRecord("sequence", JsonMapper.ToJson(sequence));
            records.AddRecord("attack", Attack(2, 2, 5, 3));
            var file = Path.GetTempFileName();
            File.WriteAllText(file, JsonMapper.ToJson(records));

            var reproducer = new ReplayReproducer(runner);
            reproducer.Load(file);
            foreach (var record in reproducer.GetRecords().Records)
            {
                Assert.False(runner.IsOver());
                runner.ExecutePlayerAction(reproducer.Play());
                runner.ChangeTurnIfNeeded();
            }
            File.Delete(file);

            Assert.True(runner.IsOver());
            Assert.Same(runner.GetPlayer(0), runner.Game.Winner());
            Assert.Empty(runner.GetPlayer(1).Units);
            Assert.Equal(new[] { "3,1", "4,2", "2,2" }, runner.GetPlayer(0).Units.Select(u => u.CurrentTile.X + "," + u.CurrentTile.Y));
        }

        // A unit turns to the tile it acts on (BattleEventVisualizer's look at): for a neighbour, that neighbour.
        [Fact]
        public void AUnitLooksAtTheNeighbourItActsOn()
        {
            var runner = Start(PlayerTypes.Human, PlayerTypes.Human);

            Assert.Same(runner.GetTile(1, 1), runner.lookAtTile(runner.GetTile(0, 1), runner.GetTile(1, 1)));
            Assert.Same(runner.GetTile(2, 2), runner.lookAtTile(runner.GetTile(1, 2), runner.GetTile(2, 2)));
        }

        private static string Move(int fromX, int fromY, int toX, int toY)
        {
            return JsonMapper.ToJson(new MoveRecord { FromX = fromX, FromY = fromY, ToX = toX, ToY = toY });
        }

        private static string Attack(int casterX, int casterY, int targetX, int targetY)
        {
            return JsonMapper.ToJson(new AttackRecord { AbilityId = "physical", CasterX = casterX, CasterY = casterY, TargetX = targetX, TargetY = targetY });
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
