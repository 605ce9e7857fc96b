using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;

namespace Tests.Player
{
    // Runs the start (Player) as a user does: against the game server stand-in on a free port, with a fresh data
    // folder, typing the given lines; returns what it printed.
    public static class PlayerRun
    {
        public static string Play(params string[] input)
        {
            return PlayOn(null, input);
        }

        // The same against a stand-in that serves the configuration and new player of the given folder (its Data/ files).
        public static string PlayOn(string serverData, params string[] input)
        {
            // A null folder means the server's default data. The server is disposed after the run,
            // even if the run fails.
            using (var server = new GameServer.HeroGameServer(FreePort(), serverData))
            {
                server.Start();
                return Run(server.BaseUrl, input);
            }
        }

        // The same against a stand-in whose data folder is a copy of the default one, changed by the given edit.
        public static string PlayOnData(Action<string> edit, params string[] input)
        {
            // Each run gets its own copy, so one run's edit never reaches another run.
            string data = Path.Combine(Path.GetTempPath(), "hero-server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "GameServerData")))
                File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
            edit(data);
            try
            {
                return PlayOn(data, input);
            }
            finally
            {
                // The copy is removed even when the run throws.
                Directory.Delete(data, true);
            }
        }

        // Changes the given file of a stand-in's data folder.
        public static void Edit(string data, string file, Action<JsonNode> edit)
        {
            var json = JsonNode.Parse(File.ReadAllText(Path.Combine(data, file)));
            edit(json);
            File.WriteAllText(Path.Combine(data, file), json.ToJsonString());
        }

        // The same against the stand-in's new player variant of the given name (its Data/user.<name>.json).
        public static string PlayAs(string player, params string[] input)
        {
            // The variable is set for the whole test process, and the Player process inherits it.
            // Clearing it afterwards gives later runs the default player.
            Environment.SetEnvironmentVariable("HERO_GAME_SERVER_PLAYER", player);
            try
            {
                return Play(input);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HERO_GAME_SERVER_PLAYER", null);
            }
        }

        // The same with the game server unreachable: nothing listens where the Player sends its requests.
        public static string PlayUnreachable(params string[] input)
        {
            // A free port with nothing started on it, so the Player's requests find no server.
            return Run("http://127.0.0.1:" + FreePort(), input);
        }

        internal static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener is stopped at once so the
            // port can be used again.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static string Run(string endpoint, string[] input)
        {
            // A new folder for each run, so no state is carried over from an earlier run.
            string data = Path.Combine(Path.GetTempPath(), "hero-player-" + Guid.NewGuid().ToString("N"));
            var start = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            start.Environment["HERO_API_ENDPOINT"] = endpoint;
            start.Environment["HERO_DATA_PATH"] = data;
            using (var player = Process.Start(start))
            {
                // Reading starts before any input is written. Otherwise a full output pipe could
                // block the Player while the test is still writing.
                var output = player.StandardOutput.ReadToEndAsync();
                foreach (var line in input)
                    player.StandardInput.WriteLine(line);
                // "quit" ends the run after the given lines. Closing the input marks the end of
                // them.
                player.StandardInput.WriteLine("quit");
                player.StandardInput.Close();
                // A run still going after 180 s is killed together with its child processes.
                if (!player.WaitForExit(180000))
                    player.Kill(true);
                Directory.Delete(data, true);
                // Result waits for the end of the output, which comes once the Player has exited.
                return output.Result;
            }
        }
    }
}
