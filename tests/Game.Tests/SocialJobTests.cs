using System.Collections.Generic;
using System.Linq;
using TabTale.CityGirl;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Parties, visits, friends, borrowing and social sign-in, each from the game started into Home.
    /// </summary>
    [Collection("Engine")]
    public class SocialJobTests
    {
        [Fact]
        public void BuyingAPartySlotOrUnlockingAPartyItemChargesOnceAndTooLittleMoneyChargesNothing()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                var player = run.Get<PlayerStateModel>();
                bool? response = null;
                run.Get<PurchaseSlotResponseSignal>().AddListener(ok => response = ok);
                int cash = currency.GetState().cash, slots = player.GetState().partySlots;

                run.Get<PurchaseSlotRequestSignal>().Dispatch(new List<CostData> { new CostData { type = "Cash", value = 100 } });
                GameRun.RunUntil(() => response != null, 100);

                Assert.True(response);
                Assert.Equal(cash - 100, currency.GetState().cash);
                Assert.Equal(slots + 1, player.GetState().partySlots);

                response = null;
                run.Get<PurchaseSlotRequestSignal>().Dispatch(new List<CostData> { new CostData { type = "Cash", value = cash * 10 } });
                GameRun.RunUntil(() => response != null, 100);

                Assert.False(response);
                Assert.Equal(cash - 100, currency.GetState().cash);
                Assert.Equal(slots + 1, player.GetState().partySlots);

                var gala = run.Get<EventFeatureStateModel>().GetFeatures("EventType").Single(f => f.id == "Gala");
                Assert.True(gala.locked);
                bool? unlocked = null;
                run.Get<UnlockEventItemResponseSignal>().AddListener((id, ok) => unlocked = ok);
                run.Get<UnlockEventItemRequestSignal>().Dispatch("Gala", new CostData { type = "Cash", value = cash * 10 });
                GameRun.RunUntil(() => unlocked != null, 100);
                Assert.False(unlocked);
                Assert.True(gala.locked);

                unlocked = null;
                run.Get<UnlockEventItemRequestSignal>().Dispatch("Gala", new CostData { type = "Cash", value = 100 });
                GameRun.RunUntil(() => unlocked != null, 100);
                Assert.True(unlocked);
                Assert.False(gala.locked);
                Assert.Equal(cash - 200, currency.GetState().cash);

                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => (int)server.State("playerState")["partySlots"] == slots + 1 && (int)server.State("currencyState")["cash"] == cash - 200, 400));
            }
        }
    
        [Fact]
        public void BuyingTheSuggestedOutfitPackTakesItsDiscountedPriceAndOwnsEveryItem()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                var inventory = run.Get<InventoryStateModel>();
                var pack = run.Get<OutfitPackConfigModel>().SelectPack("HouseParty", "Sporty", 1, 0);
                Assert.Equal("SportyPack", pack.id);
                Assert.NotEmpty(pack.itemsIds);
                currency.IncreaseCash(1000);
                int cash = currency.GetState().cash, diamonds = currency.GetState().diamonds;
                bool? response = null;
                run.Get<BuySuggestedOutfitResponse>().AddListener(ok => response = ok);

                run.Get<BuySuggestedOutfitSignal>().Dispatch(pack);
                GameRun.RunUntil(() => response != null, 100);

                Assert.True(response);
                Assert.Equal(cash - pack.costsAfterDiscount.Where(c => c.type == "Cash").Sum(c => c.value), currency.GetState().cash);
                Assert.Equal(diamonds - pack.costsAfterDiscount.Where(c => c.type == "Diamonds").Sum(c => c.value), currency.GetState().diamonds);
                Assert.True(pack.costsAfterDiscount.Sum(c => c.value) < pack.costsBeforeDiscount.Sum(c => c.value));
                Assert.All(pack.itemsIds, id => Assert.True(inventory.HasItem(id), id));
            }
        }
    
        [Fact]
        public void AFriendRequestAcceptDeclineAndDeleteChangeTheRelationAndReachTheServer()
        {
            using (var run = new GameRun())
            {
                var relations = run.Get<RelationSharedModel>();
                var server = run.Server.Store.Players.Single();
                var sync = run.Get<ModelSyncService>();
                System.Func<string, int?> serverStatusOf = id =>
                {
                    var rows = server.Shared["relation_shared"] as System.Text.Json.Nodes.JsonArray;
                    var row = rows == null ? null : rows.LastOrDefault(r => (string)r["row"]["id"] == id);
                    return row == null ? (int?)null : (int)row["row"]["status"];
                };

                // Two other players' requests reach this player through the server.
                string stamp = GameServer.Stamps.Format(System.DateTime.UtcNow.AddSeconds(1));
                foreach (var id in new[] { "friend-2", "friend-3" })
                    server.PutShared("relation_shared", new System.Text.Json.Nodes.JsonObject { ["id"] = id, ["name"] = id, ["level"] = 1, ["status"] = (int)RelationStatus.PendingInvite, ["lastUpdate"] = stamp }, stamp);
                sync.ForceImmediateSync();
                Assert.True(GameRun.RunUntil(() => relations.GetRelation("friend-3") != null, 400));
                Assert.Equal(RelationStatus.PendingInvite, relations.GetRelation("friend-2").status);

                run.Get<RelationInviteReplySignal>().Dispatch("friend-2", true);
                run.Get<RelationInviteReplySignal>().Dispatch("friend-3", false);
                Assert.Equal(RelationStatus.Friend, relations.GetRelation("friend-2").status);
                Assert.Equal(RelationStatus.Declined, relations.GetRelation("friend-3").status);
                sync.ForceImmediateSync();
                Assert.True(GameRun.RunUntil(() => serverStatusOf("friend-2") == (int)RelationStatus.Friend && serverStatusOf("friend-3") == (int)RelationStatus.Declined, 400));

                run.Get<RelationInviteRequestSignal>().Dispatch("friend-1", false, new PlayerStateData { name = "Bea", level = 2 });
                Assert.Equal(RelationStatus.Invite, relations.GetRelation("friend-1").status);
                sync.ForceImmediateSync();
                Assert.True(GameRun.RunUntil(() => serverStatusOf("friend-1") == (int)RelationStatus.Invite, 400));

                run.Get<RelationDeleteRequestSignal>().Dispatch("friend-1");
                Assert.Equal(RelationStatus.Deleted, relations.GetRelation("friend-1").status);
                sync.ForceImmediateSync();
                Assert.True(GameRun.RunUntil(() => serverStatusOf("friend-1") == (int)RelationStatus.Deleted, 400));
            }
        }
    }
}
