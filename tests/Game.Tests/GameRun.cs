using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using strange.extensions.injector.api;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using Xunit;

// The engine stand-in is one single-threaded world: tests that drive it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The game started as stubs/Player starts it, into Home, against the game server stand-in on a free
    /// loopback port, with a fresh device folder. Dispose stops the server and clears the engine.
    /// The server hands out a copy of src/GameData whose new player starts in no tutorial, unless firstTutorial
    /// asks for the shipped new player, who starts in the first-time tutorial ("FTUE"). (Not marked finished:
    /// a finished FTUE puts the first mission on call at the first scene.)
    /// </summary>
    public class GameRun : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "gamerun-" + Guid.NewGuid().ToString("N"));
        public GameServer.Server Server;

        public static string RepoRoot([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public GameRun(bool firstTutorial = false)
        {
            string source = Path.Combine(RepoRoot(), "src", "GameData");
            Directory.CreateDirectory(Path.Combine(Folder, "data", "config"));
            foreach (string file in Directory.GetFiles(source, "*.json", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(Folder, "data", Path.GetRelativePath(source, file)));
            if (!firstTutorial)
            {
                string newPlayer = Path.Combine(Folder, "data", "newPlayer.json");
                var data = JsonNode.Parse(File.ReadAllText(newPlayer));
                data["tutorialState"]["activeTutorial"] = string.Empty;
                data["tutorialState"]["scene"] = string.Empty;
                File.WriteAllText(newPlayer, data.ToJsonString());
            }
            Start();
        }

        /// <summary>The player quits (OnApplicationQuit, PlayerPrefs written) and the server stops; both start again on the same device folder and server store, into Home.</summary>
        public void Restart()
        {
            EngineLoop.SendApplicationQuit();
            Stop();
            Start();
        }

        private void Start()
        {
            int port = FreePort();
            Environment.SetEnvironmentVariable("GAME_SERVER_PORT", port.ToString());
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(RepoRoot(), "src", "Resources"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Folder, "device"));
            EngineLoop.Reset();
            var settings = new GameServer.Settings { Port = port, DataDir = Path.Combine(Folder, "data"), StoreDir = Path.Combine(Folder, "server") };
            Server = new GameServer.Server(settings);
            Server.Start();
            GameApplication.GameInitializer = null;
            Player.Program.Start();
            RunUntil(() => GameApplication.GameInitializer != null && GameApplication.GameInitializer.Done && GameApplication.Instance.SceneManager.IsCurrentSceneReady);
        }

        /// <summary>Runs frames (0.05 s each) until the condition holds, at most 300 s of game time.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 6000)
        {
            for (int i = 0; i < maxFrames && !condition(); ++i)
            {
                EngineLoop.Frame(0.05f);
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        public IInjectionBinder Binder
        {
            get { return ((GameContext)GameContext.context).injectionBinder; }
        }

        public T Get<T>()
        {
            return Binder.GetInstance<T>();
        }

        private void Stop()
        {
            Server.Dispose();
            EngineLoop.Reset();
            strange.extensions.context.impl.Context.firstContext = null;
        }

        public void Dispose()
        {
            Stop();
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }
}
