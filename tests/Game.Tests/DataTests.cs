/*
 * Tests for the DAL's sync bookkeeping. State saved while a sync is underway stays queued after
 * that sync's status update. Rows not picked up for sync never appear in outdated data, while
 * queued shared rows keep reappearing until a status is set. A store file persists sync info,
 * state and configs written in a connect–disconnect batch. Each test uses its own DAL, and the
 * file test writes under a fresh temp folder.
 */
using System;
using System.IO;
using TabTale.CityGirl;
using Xunit;

namespace Game.Tests
{
    /// <summary>The local store's sync rules, and the data layer against the game server stand-in.</summary>
    public class DataTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own unique folder that
        /// Dispose removes.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "datatests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        static CurrencyStateData Cash(int cash)
        {
            return new CurrencyStateData { cash = cash };
        }

        [Fact]
        public void StateChangedWhileItsSyncIsUnderwayIsSentAgain()
        {
            var dal = new DAL(null);
            dal.SaveState(Cash(10), false);

            Assert.Contains("currencyState", dal.GetOutdatedData().playerData.Keys);
            // This save happens after cash 10 was fetched for sync. Marking InProgress rows
            // Updated must not swallow cash 20, so the next fetch still carries it.
            dal.SaveState(Cash(20), false);
            dal.SetSyncStatus(DAL.SyncStatus.InProgress, DAL.SyncStatus.Updated);

            SyncUpdates next = dal.GetOutdatedData();
            Assert.Contains("\"cash\":20", next.playerData["currencyState"]);
            dal.SetSyncStatus(DAL.SyncStatus.InProgress, DAL.SyncStatus.Updated);
            Assert.Empty(dal.GetOutdatedData().playerData);
        }

        [Fact]
        public void RowsOfAFailedSyncAreSentAgainButLocalAndServerRowsNever()
        {
            var dal = new DAL(null);
            // The state saved with true and the row written through SyncState are expected to stay
            // out of playerData. Only the shared visit row should be queued.
            dal.SaveState(new PendingRewardsStateData(), true);
            dal.SyncState("playerState", "{\"level\":3}", false);
            dal.UpdateShared(new VisitSharedData { id = "v1", hostId = "2" });

            SyncUpdates first = dal.GetOutdatedData();
            Assert.Empty(first.playerData);
            Assert.Single(first.sharedData["visit_shared"]);

            // no SetSyncStatus: the sync failed
            Assert.Single(dal.GetOutdatedData().sharedData["visit_shared"]);
        }

        [Fact]
        public void StoreFileKeepsWhatWasSavedAndBatchesReachItAtDisconnect()
        {
            string file = Path.Combine(_folder, "db.json");
            var dal = new DAL(file);
            dal.SaveSyncInfo("token", "abc");
            dal.SaveState(Cash(7), false);

            // Until DisconnectDB, writes stay batched, so a second DAL on the same file sees no
            // configs yet.
            dal.ConnectDB();
            dal.SaveConfig("level_config", "Level1", "{\"id\":\"Level1\",\"index\":1}", false);
            Assert.Empty(new DAL(file).LoadConfigs<LevelConfigData>());
            dal.DisconnectDB();

            var reopened = new DAL(file);
            Assert.Equal("abc", reopened.LoadSyncInfo("token"));
            // A key that was never saved loads as null.
            Assert.Null(reopened.LoadSyncInfo("lastStateUpdate"));
            Assert.Equal(7, reopened.LoadState<CurrencyStateData>().cash);
            Assert.Equal(1, Assert.Single(reopened.LoadConfigs<LevelConfigData>()).index);
            Assert.Contains("currencyState", reopened.GetOutdatedData().playerData.Keys);
        }
    }
}
