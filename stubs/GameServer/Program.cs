// Stand-in for the game's server: starts it with its settings and runs until stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Settings settings = Settings.FromArgs(args);
            using (var server = new Server(settings))
            {
                server.Start();
                Console.WriteLine("game server stand-in on " + server.BaseUrl + " (data " + settings.DataDir + ", store " + settings.StoreDir + ")");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                stop.Wait();
            }
            return 0;
        }
    }
}
