using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alsanor.LitJSON;
using BattleExtension.Enumerations;
using BattleView;
using BattleView.Configuration;
using UnityEngine;
using Xunit;

namespace Tests.BattleView
{
    // Job 3, the battle: the stand-in's mission on shire_1 built as GameFlowManager builds it before it loads the Battle
    // scene: ServerJsonConfigurationSource reads the mission's map and the configuration, FileBattleConfig makes the
    // players' units, the user's regiment from the user's state and the shire's army from the mission in the user's world.
    [Collection("Battle")]
    public class MissionBattleTests
    {
        [Fact]
        public void TheMissionsBattleSetsTheUsersRegimentAgainstTheShiresArmy()
        {
            string data = Path.Combine(System.AppContext.BaseDirectory, "GameServerData");
            var config = JsonMapper.ToObject<ParsedConfigFile>(File.ReadAllText(Path.Combine(data, "config.json")));
            var session = new ParsedUserSession { user = JsonMapper.ToObject<ParsedUserState>(File.ReadAllText(Path.Combine(data, "user.json"))) };
            if (GameObject.Find("/PersistentScripts/ResourcesManager") == null)
            {
                var resources = new GameObject("ResourcesManager");
                resources.transform.SetParent(new GameObject("PersistentScripts").transform, false);
                resources.AddComponent<ResourcesManager>();
            }

            var go = new GameObject("MissionBattleTests");
            var source = new ServerJsonConfigurationSource();
            var user = go.AddComponent<JsonStatePlayerServerConfiguration>();
            user.UserState = session.user;
            user.Items = config.items;
            user.JsonSource = source;
            var shire = go.AddComponent<ShirePlayerConfiguration>();
            shire.ShireId = "shire_1";
            shire.PlayerType = PlayerTypes.FastGreedyAI;
            shire.JsonSource = source;
            var map = go.AddComponent<MapConfiguration>();
            map.MapName = "map_1";
            var battle = go.AddComponent<FileBattleConfig>();
            source.Load(session, config, "map_1", "SpawnData", "ItemData", () => battle.Init(map, new List<MonoPlayerConfiguration> { user, shire }));

            var players = battle.Players.ToList();
            Assert.Equal(PlayerTypes.Human, players[0].Type);
            Assert.Equal(20, players[0].Units.Single().BattleDefinition.StackSize);
            Assert.Equal(1, players[1].Units.Single().BattleDefinition.StackSize);
            Assert.All(players.Select(p => p.Units.Single()), unit => Assert.NotNull(unit.BattleDefinition.Abilities.PhysicalAttack));
            Assert.Equal(new[] { 7, 5 }, new[] { battle.Board.Tiles.GetLength(0), battle.Board.Tiles.GetLength(1) });
            Object.Destroy(go);
        }
    }
}
