using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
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
        public void AFriendRequestAcceptDeclineAndDeleteChangeTheRelationAndTheOtherPlayerSeesIt()
        {
            using (var run = new GameRun())
            using (var http = new System.Net.Http.HttpClient { BaseAddress = new System.Uri(run.Server.BaseUrl) })
            {
                var relations = run.Get<RelationSharedModel>();
                var sync = run.Get<ModelSyncService>();
                // Three other players log in to the server stand-in and sync as the game does.
                System.Func<string, string, JsonObject, JsonObject> call = (url, token, body) =>
                {
                    var request = new System.Net.Http.HttpRequestMessage(body == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, url);
                    if (body != null) request.Content = new System.Net.Http.StringContent(body.ToJsonString());
                    request.Headers.Add("token", token);
                    return JsonNode.Parse(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result).AsObject();
                };
                var others = Enumerable.Range(0, 3).Select(i => call("players?playerId=0", "", new JsonObject())["playerId"].ToString()).ToArray();
                System.Func<string, string> tokenOf = id => run.Server.Store.Get(long.Parse(id)).Token;
                System.Func<string, string, int?> statusSeenBy = (playerId, friendId) =>
                {
                    var rows = call("players/" + playerId, tokenOf(playerId), null)["listStateData"]["relation_shared"].AsArray();
                    var row = rows.LastOrDefault(r => (string)r["id"] == friendId);
                    return row == null ? (int?)null : (int)row["status"];
                };
                System.Action<string, string> invite = (from, to) => call("players/" + from, tokenOf(from), new JsonObject { ["listStateData"] = new JsonObject { ["relation_shared"] = new JsonArray(new JsonObject { ["id"] = to, ["status"] = (int)RelationStatus.Invite }) } });
                string me = run.Server.Store.Players.Min(p => p.Id).ToString();

                // Two other players' requests reach this player through the server.
                invite(others[0], me);
                invite(others[1], me);
                sync.ForceImmediateSync();
                Assert.True(GameRun.RunUntil(() => relations.GetRelation(others[1]) != null, 400));
                Assert.Equal(RelationStatus.PendingInvite, relations.GetRelation(others[0]).status);

                run.Get<RelationInviteReplySignal>().Dispatch(others[0], true);
                run.Get<RelationInviteReplySignal>().Dispatch(others[1], false);
                Assert.Equal(RelationStatus.Friend, relations.GetRelation(others[0]).status);
                Assert.Equal(RelationStatus.Declined, relations.GetRelation(others[1]).status);
                sync.ForceImmediateSync();
                Assert.True(GameRun.RunUntil(() => statusSeenBy(others[0], me) == (int)RelationStatus.Friend, 400));
                Assert.Equal((int)RelationStatus.PendingRejected, statusSeenBy(others[1], me));
                Assert.Equal((int)RelationStatus.Friend, statusSeenBy(me, others[0]));

                run.Get<RelationInviteRequestSignal>().Dispatch(others[2], false, new PlayerStateData { name = "Bea", level = 2 });
                Assert.Equal(RelationStatus.Invite, relations.GetRelation(others[2]).status);
                run.Get<RelationDeleteRequestSignal>().Dispatch(others[0]);
                Assert.Equal(RelationStatus.Deleted, relations.GetRelation(others[0]).status);
                sync.ForceImmediateSync();
                Assert.True(GameRun.RunUntil(() => statusSeenBy(others[2], me) == (int)RelationStatus.PendingInvite, 400));
                Assert.Equal((int)RelationStatus.Deleted, statusSeenBy(others[0], me));
            }
        }
    }
}
