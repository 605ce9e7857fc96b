// The scenes of the game's build, made by the host as Unity loads them: each holds just the objects that the code
// looks up in it (FindObjectOfType) with the project's own components. The scenes themselves are engine assets and
// are not in the repo.
using Alsanor.ThreadSafe.Unity3D;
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
            SceneManager.Register("Battle", () => new GameObject("BattleLoader", typeof(BattleLoader)));
            SceneManager.Register("CoreGameInitialization", () => { });
            SceneManager.Register("ForceUpdate", () => { });
            SceneManager.Register("ForceAssetBundleDownload", () => { });
        }

        // The boot scene: the resources manager (ResourcesManager.Instance looks for it at this path), and the game flow
        // manager with the backend connection and the behaviours beside it (kept across scenes by the scheduler).
        static void BuildBoot()
        {
            var resources = new GameObject("ResourcesManager");
            resources.transform.SetParent(new GameObject("PersistentScripts").transform, false);
            resources.AddComponent<ResourcesManager>();
            var flow = new GameObject("GameFlowManager", typeof(SchedulerBehaviour), typeof(Hero.Network.Server), typeof(NotificationsLifeCycleDispatcher), typeof(VideoAdsService), typeof(FingerGestures));
            flow.AddComponent<GameFlowManager>()._loadingScreenPrototype = Resources.Load<GameObject>("UI/LoadingScreenPanel").GetComponent<LoadingScreenPanel>();
        }

        // The meta game's scene: its loader, which logs in and loads the world map.
        static void BuildMetaGame()
        {
            var loader = new GameObject("WorldMapLoader").AddComponent<WorldMapLoader>();
            loader._worldMapFingerGestures = new GameObject("WorldMapFingerGestures", typeof(TapRecognizer));
        }

        static void BuildWorldMap()
        {
            var worldMap = new GameObject("WorldMap", typeof(WorldMapViewHandler), typeof(CameraSettings));
            var handler = worldMap.GetComponent<WorldMapViewHandler>();
            handler.ConfigObject = new WorldMapVisualConfigObject { Config = new WorldMapVisualConfig {
                Continents = new[] { new WorldMapVisualConfig.WorldMapContinent { Id = "continent_1", Assets = new WorldMapVisualConfig.WorldMapAsset[0] } } } };
            handler._GatchaShips = new Transform[0];
            worldMap.AddComponent<RootSystems>().CameraSettings = worldMap.GetComponent<CameraSettings>();
            new GameObject("province_1_NamePos").transform.SetParent(worldMap.transform, false); // the config's province
            // the map's art for the config's shires: each one's mesh with the parts the world map view takes
            var continent = new GameObject("Map_Continent_01_01");
            foreach (var shire in new[] { "shire_1", "shire_2", "shire_3" })
            {
                var mesh = new GameObject(shire + "_Mesh");
                mesh.transform.SetParent(continent.transform, false);
                new GameObject(shire + "_Collision", typeof(BoxCollider)).transform.SetParent(mesh.transform, false);
                new GameObject(shire + "_Border", typeof(MeshRenderer)).transform.SetParent(mesh.transform, false);
                new GameObject(shire + "_TokenPos").transform.SetParent(mesh.transform, false);
                new GameObject(shire + "_Map", typeof(MeshRenderer), typeof(WorldMapShireFeedback)).transform.SetParent(mesh.transform, false);
            }
            // where the name plates of the points of interest (expeditions, brigand island) go
            new GameObject("shire_2_NamePos").transform.SetParent(worldMap.transform, false);
            new GameObject("shire_3_NamePos").transform.SetParent(worldMap.transform, false);
        }
    }
}
