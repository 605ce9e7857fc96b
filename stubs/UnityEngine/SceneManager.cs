// Stands in for Unity's engine (UnityEngine.SceneManagement): scenes are not in the repo; the host registers a
// builder per scene name (SceneManager.Register, stand-in only) that makes the scene's objects. Loading a
// scene (Single) destroys the objects of the scenes before, but those kept by DontDestroyOnLoad, then runs
// its builder; Additive keeps them. Each object belongs to the scene that was being built or was active when
// it was made.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;

        public string name
        {
            get { return sceneName; }
        }

        public bool IsValid()
        {
            return sceneName != null;
        }

        public bool isLoaded
        {
            get { return sceneName != null && SceneManager.loaded.Contains(sceneName); }
        }

        public GameObject[] GetRootGameObjects()
        {
            var self = sceneName;
            return SceneObjects.Roots().Where(go => !go.keptOnLoad && go.sceneName == self).ToArray();
        }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> loaded = new List<string>();
        static string activeName;
        static string building;
        internal static int loading;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Registers the builder of a scene (stand-in only).
        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        // The scene a new object belongs to.
        internal static string Current
        {
            get { return building ?? activeName; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene { sceneName = activeName };
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { sceneName = loaded.Contains(name) ? name : null };
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            activeName = scene.name;
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // Within a frame the scene loads at its end, as in Unity (in the next frame); between frames, now.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (PlayerLoop.inFrame)
            {
                loading++;
                PlayerLoop.AtEndOfFrame(() =>
                {
                    loading--;
                    Load(sceneName, mode);
                });
            }
            else
                Load(sceneName, mode);
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            Action build;
            if (!builders.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in SceneObjects.Roots().Where(go => !go.keptOnLoad).ToArray())
                    root.DestroyNow();
                loaded.Clear();
                activeName = sceneName;
            }
            loaded.Remove(sceneName);
            loaded.Add(sceneName);
            var outer = building;
            building = sceneName;
            try
            {
                build();
            }
            finally
            {
                building = outer;
            }
            if (sceneLoaded != null)
                sceneLoaded(new Scene { sceneName = sceneName }, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        // Loads the scene at the end of the frame.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            loading++;
            PlayerLoop.AtEndOfFrame(() =>
            {
                loading--;
                Load(sceneName, mode);
                operation.Complete();
            });
            return operation;
        }
    }
}
