using System.Collections.Generic;
using System.IO;
using System.Linq;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleExtension.Factories;
using BattleLogic;
using BattleLogic.Units;
using BattleView;

namespace Tests.BattleLogic
{
    // A battle built the way the client builds one (FileBattleConfig, BattleRunner.Init, BattleRunnerView.PlaceUnits):
    // the definition parsed from tests/BattleLogic/Data, the board, players and units made by BattleFactory.
    // Its definition is a MonoBehaviour: the tests that build battles share the "Battle" collection, so that they
    // don't make game objects at the same time.
    public class Battle
    {
        public BattleDefinition Definition;
        public HeroBattleState State;
        public KillThemAllHeroGame Game;
        public GameStateEventDispatcher Dispatcher = new GameStateEventDispatcher();
        public BattleFactory Factory = new BattleFactory();

        public static string Read(string name)
        {
            return File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "BattleLogic", "Data", name));
        }

        public Battle(PlayerTypes red, PlayerTypes blue, int seed = 7)
        {
            var config = new BattleConfigJsonParser(Read("battle_config.json"));
            var units = new UnitTemplateJsonParser(Read("unit_templates.json"));
            var regiments = new RegimentsFactoryJsonParser(Read("regiments.json"), units);
            var armies = new ArmyFactoryJsonParser(Read("armies.json"), regiments);

            Definition = new UnityEngine.GameObject("battle").AddComponent<BattleDefinition>();
            Definition.BattleConfig = config;
            Definition.Board = new BoardJsonParser(Read("map.json"), Read("spawn_data.json"), null, Read("tile_types.json"), config);
            Definition.Seed = seed;
            Definition.Players = new List<IPlayerDefinition>
            {
                new PlayerDefinition { Type = red, Units = armies.getArmyRegiments("red").ToList() },
                new PlayerDefinition { Type = blue, Units = armies.getArmyRegiments("blue").ToList() },
            };

            var players = Definition.Players.Select(p => Factory.GetPlayer(p.Type, Definition)).ToList();
            State = new HeroBattleState(players, new DetRNG(seed), Dispatcher);
            State.Board = Factory.GetBoard(Definition.Board, config, State);
            Game = new KillThemAllHeroGame(State);

            var playerIndex = 0;
            foreach (var playerDefinition in Definition.Players)
            {
                var unitIndex = 0;
                foreach (var unitDefinition in playerDefinition.Units)
                {
                    var unit = Factory.GetUnit(null, State, State.Board, unitDefinition.BattleDefinition, unitDefinition.ViewDefinition, config, Dispatcher);
                    var spawn = Definition.Board.SpawnData.First(s => s.Player == playerIndex && s.Index == unitIndex);
                    unit.Owner = players[playerIndex];
                    players[playerIndex].Units.Add(unit);
                    unit.AddToBoard(State.Board.TileAt(spawn.X, spawn.Y), State.Board);
                    unitIndex++;
                }
                playerIndex++;
            }
        }

        public BaseUnit UnitAt(int x, int y)
        {
            return State.Board.TileAt(x, y).GetContent(State.Board) as BaseUnit;
        }
    }
}
