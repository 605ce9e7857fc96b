// The start: the host's part of Unity's player and no more. It builds the boot scene (the objects holding
// GameFlowManager and Server, as that scene would), keeps the game's files under a data folder, points the
// client at the game server stand-in, runs frames, shows the screen as text and takes the user's input:
//   show                 the screen as text
//   click <path>         touch an object (its path as `show` prints it; `*` in a name stands for any text):
//                        a UI object is clicked, a 3d one tapped
//   type <path> <text>   type into an input, then submit it
//   frames [n]           run n frames (default 30, one second)
//   quit
// Settings (environment): HERO_API_ENDPOINT (default http://127.0.0.1:8642, the game server stand-in) and
// HERO_DATA_PATH (default ./PlayerData, Unity's persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    static class Program
    {
        const int FramesAfterInput = 30;

        // the screen as text, on the standard output as the start found it (the game may point the Console elsewhere)
        static readonly TextWriter Screen = Console.Out;

        static int Main(string[] args)
        {
            Application.persistentDataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("HERO_DATA_PATH") ?? "PlayerData");
            Directory.CreateDirectory(Application.persistentDataPath);
            MetaData.ApiEndpoint = Environment.GetEnvironmentVariable("HERO_API_ENDPOINT") ?? "http://127.0.0.1:8642";
            MetaData.TrackingEndpoint = Environment.GetEnvironmentVariable("HERO_TRACKING_ENDPOINT") ?? MetaData.ApiEndpoint + "/w";

            Scenes.Register();
            SceneManager.LoadScene(Scenes.Boot);
            RunFrames(FramesAfterInput);
            Screen.Write(ScreenText.Show());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    if (!Run(words))
                        break;
                }
                catch (Exception e)
                {
                    Screen.WriteLine("! " + e.Message);
                }
            }
            PlayerLoop.Quit();
            return 0;
        }

        static bool Run(string[] words)
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "show":
                    Screen.Write(ScreenText.Show());
                    return true;
                case "frames":
                    RunFrames(words.Length > 1 ? int.Parse(words[1]) : FramesAfterInput);
                    return true;
                case "click":
                    var target = Find(words);
                    if (InWorld(target))
                        Tap(target);
                    else
                        UICamera.Click(target);
                    break;
                case "type":
                    var input = Find(words).GetComponent<UIInput>();
                    input.Insert(words.Length > 2 ? words[2] : "");
                    input.Submit();
                    break;
                default:
                    Screen.WriteLine("! commands: show, click <path>, type <path> <text>, frames [n], quit");
                    return true;
            }
            RunFrames(FramesAfterInput);
            Screen.Write(ScreenText.Show());
            return true;
        }

        static GameObject Find(string[] words)
        {
            var path = words.Length > 1 ? words[1] : "";
            var go = path.Contains("*") ? Match(UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null), path.Split('/'), 0) : GameObject.Find("/" + path);
            if (go == null)
                throw new ArgumentException("no active object " + path);
            return go;
        }

        // The first active object along a path whose names may hold `*` for any text (a widget's instance number).
        static GameObject Match(IEnumerable<Transform> candidates, string[] names, int depth)
        {
            var name = new Regex("^" + Regex.Escape(names[depth]).Replace("\\*", ".*") + "$");
            foreach (var t in candidates.Where(c => c.gameObject.activeInHierarchy && name.IsMatch(c.name)))
            {
                var go = depth == names.Length - 1 ? t.gameObject : Match(t.Cast<Transform>(), names, depth + 1);
                if (go != null)
                    return go;
            }
            return null;
        }

        // An object of the 3d world (not under a UI root) that a touch hits: its collider.
        internal static bool InWorld(GameObject go)
        {
            return go.GetComponent<Collider>() != null && go.GetComponentInParent<UIRoot>() == null;
        }

        // A finger taps the screen where the main camera shows the object, as the game's touch input gets it.
        static void Tap(GameObject go)
        {
            var point = Camera.main.WorldToScreenPoint(go.GetComponent<Collider>().bounds.center);
            FingerGestures.FingerDown(point);
            PlayerLoop.RunFrame();
            FingerGestures.FingerUp();
        }

        // Frames run at their pace in real time, as on a device, so that the network's answers come in between them.
        static void RunFrames(int count)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < count; i++)
            {
                PlayerLoop.RunFrame();
                var ahead = (int)((i + 1) * PlayerLoop.FrameStep * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                    System.Threading.Thread.Sleep(ahead);
            }
        }
    }
}
