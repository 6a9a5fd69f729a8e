using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using strange.extensions.injector.impl;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The data layer against the game server stand-in: login and GetData through ConnectionHandler, the
    /// models loaded from the shipped data, and a state change reaching the server at the next sync.
    /// </summary>
    [Collection("Engine")]
    public class DataServerTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "dataservertests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            EngineLoop.Reset();
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }



        static void RunFrames(Func<bool> until, int max = 3000)
        {
            for (int i = 0; i < max && !until(); ++i)
            {
                EngineLoop.Frame(0.05f);
                System.Threading.Thread.Sleep(2);
            }
            Assert.True(until());
        }

        [Fact]
        public void LoginAndGetDataLoadTheShippedDataAndASavedStateReachesTheServerAtTheNextSync()
        {
            int port = GameRun.FreePort();
            Environment.SetEnvironmentVariable("GAME_SERVER_PORT", port.ToString());
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(GameRun.RepoRoot(), "src", "Resources"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(_folder, "device"));
            EngineLoop.Reset();
            var settings = new GameServer.Settings { Port = port, DataDir = Path.Combine(GameRun.RepoRoot(), "src", "GameData"), StoreDir = Path.Combine(_folder, "server") };
            using (var server = new GameServer.Server(settings))
            {
                server.Start();
                var go = new GameObject("TabTale_Application");
                go.SetActive(false);
                var app = go.AddComponent<GameApplication>();
                var db = go.AddComponent<GameDbInitializer>();
                go.SetActive(true);
                var init = app.Init(false);
                RunFrames(() => !init.MoveNext());

                GameServer.Player player = server.Store.Players.Single();
                Assert.Equal(player.Id.ToString(), PlayerId.Get("0"));
                Assert.Equal(player.Token, db.Dal.LoadSyncInfo("token"));

                var binder = new InjectionBinder();
                binder.Bind<DAL>().ToValue(db.Dal);
                binder.Bind<SyncConfigsSignal>().ToSingleton();
                binder.Bind<ClearConfigsSignal>().ToSingleton();
                binder.Bind<SyncStatesSignal>().ToSingleton();
                binder.Bind<ModelSyncResumeSignal>().ToSingleton();
                binder.Bind<UpdateCashSignal>().ToSingleton();
                binder.Bind<UpdateDiamondsSignal>().ToSingleton();
                binder.Bind<UpdateEducationPointsSignal>().ToSingleton();
                binder.Bind<UpdateFitnessPointsSignal>().ToSingleton();
                binder.Bind<UpdateSocialPointsSignal>().ToSingleton();
                binder.Bind<LevelConfigModel>().ToSingleton();
                binder.Bind<RankConfigModel>().ToSingleton();
                binder.Bind<OutfitItemConfigModel>().ToSingleton();
                binder.Bind<GeneralParameterConfigModel>().ToSingleton();
                binder.Bind<CurrencyStateModel>().ToSingleton();

                Assert.Equal(5, binder.GetInstance<LevelConfigModel>().GetMaxLevel());
                Assert.Equal(20, binder.GetInstance<OutfitItemConfigModel>().GetItemsOfShop("Sport").Count());
                Assert.Equal(3, binder.GetInstance<GeneralParameterConfigModel>().GetInt("MaxPartySlots"));
                var currency = binder.GetInstance<CurrencyStateModel>();
                Assert.Equal(500, currency.GetState().cash);

                currency.IncreaseCash(100);
                db.ModelSync.ForceImmediateSync();
                RunFrames(() => (int?)player.State("currencyState")["cash"] == 600);
            }
        }
    }
}
