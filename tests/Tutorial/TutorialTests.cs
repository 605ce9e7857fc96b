using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Hero.Network;
using HeroUI.Presenter.Objects;
using Tutorial;
using UnityEngine;
using Xunit;

namespace Tests.Tutorial
{
    // A new player's tutorial, joined as the game joins it (GameFlowManager.Init, LoadConfig, ReloadUserState):
    // the crit chance batch starts when an item with crit chance is inspected, each tap on its blocker advances it, and
    // the game server stand-in records it as done, so that it does not start again.
    public class TutorialTests
    {
        /// <summary>
        /// A minimal stats presenter that carries only the stat table the tutorial trigger reads.
        /// </summary>
        private class InspectedStats : IStatsPresenter
        {
            public NoAllocationTable<StatType, IStatPresenter> Stats { get; } = new NoAllocationTable<StatType, IStatPresenter>(true, true);
        }

        [Fact]
        public void TheCritChanceBatchStartsOnItsTriggerAdvancesOnTapsAndIsDoneForGood()
        {
            // Each run gets its own random data folder, so files written under the persistent data
            // path by an earlier run are not read back.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "TutorialTests-" + Path.GetRandomFileName());
            // Port 0 lets the system pick a free port, and the probe is stopped at once so the
            // game server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The resources manager sits under a PersistentScripts root, and that root is
            // destroyed through this parent in the finally block.
            var resources = new GameObject("ResourcesManager");
            resources.transform.SetParent(new GameObject("PersistentScripts").transform, false);
            resources.AddComponent<ResourcesManager>();
            var go = new GameObject("GameFlowManager", typeof(Server));
            var flow = go.AddComponent<GameFlowManager>();
            flow.enabled = false; // not started: only the controllers the tutorial uses are made here
            var button = new GameObject("Nav_Barracks_Button"); // the barracks screen's button, which the second step leaves open
            // The using block stops the server only after the finally block has destroyed the
            // scene objects.
            using (var backend = new GameServer.HeroGameServer(port))
            {
                backend.Start();
                MetaData.ApiEndpoint = backend.BaseUrl;
                try
                {
                    flow._networkController = new NetworkController();
                    flow._networkController.Init(go.GetComponent<Server>());
                    flow._networkController.InitPopupSender(null);
                    bool loggedIn = false;
                    // Each call starts only from the previous call's callback, so login is sent
                    // after registration and authorization, and the flag is set only once the
                    // session is in the model.
                    flow._networkController.RegisterDevice(() => flow._networkController.Authorize(() =>
                        GameFlowManager._NetworkPopupSender.Send<ParsedUserSession>(new Login(IdentityPreferences.GetIdentity("userId"), string.Empty, "DE", "de"), session =>
                        {
                            flow.GameModel.LoadFromSession(session, 0f);
                            loggedIn = true;
                        })));
                    // Replies are handled through the frame loop, so frames are run until the
                    // login completes.
                    RunFramesUntil(() => loggedIn);
                    var tutorials = new TutorialController(flow.GameModel);
                    GameFlowManager._TutorialController = tutorials;
                    // Only the crit chance configuration is registered, so it is the only batch
                    // that can start.
                    tutorials.AddTutorials(TutorialConfiguration.GetTutorials(new[] { new ParsedTutorialConfig { className = "TutorialConfigCritChance", priority = 1 } }));
                    ParsedUserState user = flow.GameModel.User.ParsedUserSession.user;
                    tutorials.LoadFromUserState(user.tutorialStates);

                    var stats = new InspectedStats();
                    stats.Stats.Add(StatType.CriticalChance, new StatPresenter(StatType.CriticalChance, 5, true));
                    tutorials.InspectedItemStats = stats;
                    // The "equipped" call leaves the tutorial idle and the "unequipped" call
                    // starts it, as the two asserts check.
                    tutorials.TryStartingTutorial(TutorialEntryPoint.InspectEquipItem, "equipped");
                    Assert.False(tutorials.IsRunningTutorial());
                    tutorials.TryStartingTutorial(TutorialEntryPoint.InspectEquipItem, "unequipped");
                    Assert.True(tutorials.IsRunningTutorial());
                    // After one tap the batch's last recorded step is critIntroTextBox, and the
                    // second tap ends the batch.
                    GameObject.Find("FullscreenBlockerView").GetComponent<FullscreenBlockerView>().HandleTap();
                    Assert.Equal("critIntroTextBox", tutorials.GetProgressForBatch("TutorialCritChance")._LastStep);
                    GameObject.Find("FullscreenBlockerView").GetComponent<FullscreenBlockerView>().HandleTap();
                    Assert.False(tutorials.IsRunningTutorial());
                    // Completion reaches the user state asynchronously, so the test waits until
                    // the batch has a finished time greater than zero.
                    RunFramesUntil(() => user.tutorialStates.ContainsKey("TutorialCritChance") && user.tutorialStates["TutorialCritChance"].finishedAt > 0);

                    // The state is reloaded with the batch finished, so the same trigger must no
                    // longer start it.
                    tutorials.LoadFromUserState(user.tutorialStates);
                    tutorials.TryStartingTutorial(TutorialEntryPoint.InspectEquipItem, "unequipped");
                    Assert.False(tutorials.IsRunningTutorial());
                }
                finally
                {
                    // The network status monitor and popup sender objects are created during the
                    // run and are not children of these objects, so each one is destroyed
                    // separately.
                    foreach (GameObject o in new[] { go, button, resources.transform.parent.gameObject, GameFlowManager._NetworkStatusMonitor.gameObject, GameFlowManager._NetworkPopupSender.gameObject })
                        UnityEngine.Object.Destroy(o);
                    // Destroy takes effect at the end of a frame, so one frame is run before the
                    // quit.
                    PlayerLoop.RunFrame();
                    flow.OnApplicationQuit(); // the game flow manager's instance is let go, as at the end of the game
                }
            }
        }

        /// <summary>
        /// Runs up to 500 frames with a 10 ms sleep after each, so the wait is bounded at about
        /// five seconds plus frame time, then fails if the condition is still false.
        /// </summary>
        private static void RunFramesUntil(Func<bool> done)
        {
            for (int frame = 0; frame < 500 && !done(); frame++)
            {
                PlayerLoop.RunFrame();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }
    }
}
