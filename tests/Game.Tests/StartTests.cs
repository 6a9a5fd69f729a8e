using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's start, from the boot scene into Home, against the game server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class StartTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "starttests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            EngineLoop.Reset();
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        static string RepoRoot([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void TheStartLogsInLoadsTheShippedModelsAndReachesHome()
        {
            int port = FreePort();
            Environment.SetEnvironmentVariable("GAME_SERVER_PORT", port.ToString());
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(RepoRoot(), "src", "Resources"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(_folder, "device"));
            EngineLoop.Reset();
            var settings = new GameServer.Settings { Port = port, DataDir = Path.Combine(RepoRoot(), "src", "GameData"), StoreDir = Path.Combine(_folder, "server") };
            using (var server = new GameServer.Server(settings))
            {
                server.Start();
                Player.Program.Start();
                for (int i = 0; i < 6000 && !(GameApplication.GameInitializer != null && GameApplication.GameInitializer.Done && GameApplication.Instance.SceneManager.IsCurrentSceneReady); ++i)
                {
                    EngineLoop.Frame(0.05f);
                    System.Threading.Thread.Sleep(1);
                }

                Assert.True(GameApplication.GameInitializer.Done);
                Assert.Equal("Home", GameApplication.Instance.SceneManager.CurrentScene);
                Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Assert.Equal(server.Store.Players.Single().Id.ToString(), PlayerId.Get("0"));
                var binder = ((GameContext)GameContext.context).injectionBinder;
                Assert.Equal(5, binder.GetInstance<LevelConfigModel>().GetMaxLevel());
                Assert.Equal(500, binder.GetInstance<CurrencyStateModel>().GetState().cash);
            }
        }
    }
}
