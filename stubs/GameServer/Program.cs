// Stand-in for the game's backend: starts the server on 127.0.0.1 and runs until stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public const int DefaultPort = 8642;

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("HERO_GAME_SERVER_PORT");
            if (!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port))
            {
                Console.Error.WriteLine("usage: GameServer [port]   (or HERO_GAME_SERVER_PORT; default {0})", DefaultPort);
                return 2;
            }
            using (var server = new HeroGameServer(port))
            {
                server.Start();
                Console.WriteLine("Game server stand-in listening on {0}", server.BaseUrl);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
