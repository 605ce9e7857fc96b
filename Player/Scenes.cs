// The scenes of the game's build, made by the host as Unity loads them: each holds just the objects that the code
// looks up in it (FindObjectOfType) with the project's own components. The scenes themselves are engine assets and
// are not in the repo.
using Alsanor.ThreadSafe.Unity3D;
using BattleView;
using BattleView.Loader;
using Hero.Notifications;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    static class Scenes
    {
        internal const string Boot = "Boot";

        internal static void Register()
        {
            SceneManager.Register(Boot, BuildBoot);
            SceneManager.Register("MetaGameInitialization", BuildMetaGame);
            SceneManager.Register("WorldMapInitialization", BuildMetaGame);
            SceneManager.Register("WorldMap", BuildWorldMap);
            SceneManager.Register("Battle", BuildBattle);
            SceneManager.Register("map_1", () => BuildMap("map_1", 7, 5));
            SceneManager.Register("CoreGameInitialization", () => { });
            SceneManager.Register("ForceUpdate", () => { });
            SceneManager.Register("ForceAssetBundleDownload", BuildForceAssetBundleDownload);
        }

        // The boot scene: the tracking's start (kept across scenes), the resources manager (ResourcesManager.Instance looks
        // for it at this path), and the game flow manager with the backend connection and the behaviours beside it (kept
        // across scenes by the scheduler; the frame rate watcher that the battle's tracking reads; the asset bundles'
        // download), and the battle's prefabs it points at (the context HUD of a mission, the result screen).
        static void BuildBoot()
        {
            new GameObject("Tracking", typeof(InitTracking));
            var resources = new GameObject("ResourcesManager");
            resources.transform.SetParent(new GameObject("PersistentScripts").transform, false);
            resources.AddComponent<ResourcesManager>();
            var flow = new GameObject("GameFlowManager", typeof(SchedulerBehaviour), typeof(Hero.Network.Server), typeof(NotificationsLifeCycleDispatcher), typeof(VideoAdsService), typeof(FingerGestures), typeof(Tools.FPSWatcher), typeof(HeroUI.Download.ResourceDownload));
            var manager = flow.AddComponent<GameFlowManager>();
            manager._loadingScreenPrototype = Resources.Load<GameObject>("UI/LoadingScreenPanel").GetComponent<LoadingScreenPanel>();
            manager.contextBattleHudPrefab = Resources.Load<GameObject>("UI/Battle/GameflowBattleHud").GetComponent<GameflowBattleHud>();
            manager.battleResults = manager.RewardsPrefab = Resources.Load<GameObject>(LoadingConstants.BATTLE_RESULT_SCREEN).GetComponent<HeroUI.Rewards.BattleResults>();
            // the music: its two sources that it fades between, and blank clips for the songs (art)
            var music = new GameObject("MusicController", typeof(AudioSource), typeof(AudioSource));
            music.SetActive(false);
            var controller = music.AddComponent<Audio.MusicController>();
            controller.Srcs = music.GetComponents<AudioSource>();
            controller.Clips = new[] { new AudioClip() };
            controller.BattleLoop = new AudioClip();
            music.SetActive(true);
        }

        // The meta game's scene: its loader, which logs in and loads the world map.
        static void BuildMetaGame()
        {
            var loader = new GameObject("WorldMapLoader").AddComponent<WorldMapLoader>();
            loader._worldMapFingerGestures = new GameObject("WorldMapFingerGestures", typeof(TapRecognizer));
        }

        // The world map's scene: its view, the music's shuffler (a song again after a battle) and the map's art.
        static void BuildWorldMap()
        {
            var worldMap = new GameObject("WorldMap", typeof(WorldMapViewHandler), typeof(CameraSettings), typeof(Audio.MusicShuffler));
            var handler = worldMap.GetComponent<WorldMapViewHandler>();
            handler.ConfigObject = new WorldMapVisualConfigObject { Config = new WorldMapVisualConfig {
                Continents = new[] { new WorldMapVisualConfig.WorldMapContinent { Id = "continent_1", Assets = new WorldMapVisualConfig.WorldMapAsset[0] } } } };
            handler._GatchaShips = new Transform[0];
            // the map's main camera in its holder (that the camera's pan moves), in front of the map
            handler._TravelCamera = new GameObject("TravelCamera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
            handler._TravelCamera.transform.SetParent(new GameObject("CameraHolder").transform, false);
            handler._TravelCamera.transform.position = new Vector3(0f, 0f, -10f);
            worldMap.AddComponent<RootSystems>().CameraSettings = worldMap.GetComponent<CameraSettings>();
            new GameObject("province_1_NamePos").transform.SetParent(worldMap.transform, false); // the config's province
            // the map's art for the config's shires, side by side: each one's mesh with the parts the world map view takes, and
            // where a point of interest's name plate goes
            var continent = new GameObject("Map_Continent_01_01").transform;
            for (int i = 1; i <= 5; i++)
            {
                var mesh = new GameObject("shire_" + i + "_Mesh");
                mesh.transform.SetParent(continent, false);
                mesh.transform.localPosition = new Vector3((i - 1) * 2f, 0f, 0f);
                var collision = new GameObject("shire_" + i + "_Collision", typeof(BoxCollider)) { layer = 13 }; // the layer taps are raycast on
                collision.transform.SetParent(mesh.transform, false);
                new GameObject("shire_" + i + "_Border", typeof(MeshRenderer)).transform.SetParent(mesh.transform, false);
                new GameObject("shire_" + i + "_TokenPos").transform.SetParent(mesh.transform, false);
                new GameObject("shire_" + i + "_Map", typeof(MeshRenderer), typeof(WorldMapShireFeedback)).transform.SetParent(mesh.transform, false);
                new GameObject("shire_" + i + "_NamePos").transform.SetParent(mesh.transform, false);
            }
        }
    
        // The battle's scene: its loader with the parts it loads (camera, input, map visuals, the battle runner's view, the
        // outline of tiles) and the HUD's prefabs.
        static void BuildBattle()
        {
            var loader = new GameObject("BattleLoader", typeof(TimerController), typeof(CameraLoader), typeof(BattlefieldVisualsLoader), typeof(CoreGameCameraSettings)).AddComponent<BattleLoader>();
            loader.timerController = loader.GetComponent<TimerController>();
            loader.cameraLoader = loader.GetComponent<CameraLoader>();
            loader.visualsLoader = loader.GetComponent<BattlefieldVisualsLoader>();
            loader.runner = Object.Instantiate(Resources.Load<GameObject>("Battle/BattleRunner")).GetComponent<BattleRunnerView>();
            loader.runner.TimerController = loader.timerController;
            loader.runner.Prototypes = Object.Instantiate(Resources.Load<GameObject>("Battle/BattleRunnerPrototypes")).GetComponent<BattleRunnerPrototypes>();
            loader.lineRenderer = loader.runner.Prototypes.LineRenderer;
            loader.userInput = new GameObject("UserInput", typeof(TapRecognizer)).AddComponent<UserInput>();
            loader.userInput.Runner = loader.runner;
            loader.runner.InputController = loader.userInput;
            loader.battleHudPrefab = Resources.Load<GameObject>("UI/Battle/BattleHud").GetComponent<BattleHud>();
            loader.flyoutTextManagerPrefab = Resources.Load<GameObject>("UI/Battle/FlyoutTextManager").GetComponent<FlyoutTextManager>();
            loader.bitSystemPrefab = Resources.Load<GameObject>(LoadingConstants.BIT_SYSTEM_PREFAB).GetComponent<BattleInfoText.BITSystem>();
        }

        // The scene that missing asset bundles force: its loader and the download widget it starts.
        static void BuildForceAssetBundleDownload()
        {
            var loader = new GameObject("AssetBundleDownloadLoader").AddComponent<AssetBundleDownloadLoader>();
            loader._downloadWidget = Object.Instantiate(Resources.Load<GameObject>("UI/AssetBundleDownloadWidget")).GetComponent<HeroUI.Widgets.AssetBundleDownloadWidget>();
        }

        // A battle map's scene: the map's root and a collision object for each of its tiles (rows x columns), a hexagon's
        // width apart, that the battle's board view puts its tile handles on.
        static void BuildMap(string name, int rows, int columns)
        {
            var map = new GameObject(name);
            for (int x = 0; x < rows; x++)
                for (int y = 0; y < columns; y++)
                {
                    var tile = new GameObject("Collision_" + x + "_" + y, typeof(BoxCollider));
                    tile.transform.SetParent(map.transform, false);
                    tile.transform.localPosition = new Vector3(y * 2f + x % 2, 0f, x * 2f);
                }
        }
    }
}
