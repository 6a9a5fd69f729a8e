using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Parties, visits, friends, borrowing and social sign-in, each from the game started into Home.
    /// </summary>
    [Collection("Engine")]
    public class SocialJobTests
    {
        /// <summary>
        /// A slot bought for 100 Cash, then a refused slot, then the Gala event type refused and
        /// then unlocked for 100. With a starting cash of 500: 400 after the slot, still 400 after
        /// the refusals, 300 after the unlock, which is cash - 200.
        /// </summary>
        [Fact]
        public void BuyingAPartySlotOrUnlockingAPartyItemChargesOnceAndTooLittleMoneyChargesNothing()
        {
            // The run is disposed at the end of the block, which stops the server and deletes its
            // temporary folder.
            using (var run = new GameRun())
            {
                // The models are fetched from the injection binder once and then read again after
                // each request, so each check sees their current state.
                var currency = run.Get<CurrencyStateModel>();
                var player = run.Get<PlayerStateModel>();
                // Null means no answer yet; each RunUntil waits until the response listener has
                // set it.
                bool? response = null;
                // The listener stays attached for the whole test, so response is reset to null
                // before the second request.
                run.Get<PurchaseSlotResponseSignal>().AddListener(ok => response = ok);
                // Baselines taken in Home before anything is bought; every later expectation is
                // stated relative to them.
                int cash = currency.GetState().cash, slots = player.GetState().partySlots;

                // Asks for one extra party slot priced at 100 Cash.
                run.Get<PurchaseSlotRequestSignal>().Dispatch(new List<CostData> { new CostData { type = "Cash", value = 100 } });
                // At most 100 frames, which is 5 s of game time at 0.05 s a frame.
                GameRun.RunUntil(() => response != null, 100);

                // A successful answer must come with exactly one charge and one added slot.
                Assert.True(response);
                Assert.Equal(cash - 100, currency.GetState().cash);
                Assert.Equal(slots + 1, player.GetState().partySlots);

                response = null;
                // Ten times the starting cash is always more than the cash - 100 she has left when
                // cash is not negative; for example 500 gives a price of 5000 against 400.
                run.Get<PurchaseSlotRequestSignal>().Dispatch(new List<CostData> { new CostData { type = "Cash", value = cash * 10 } });
                GameRun.RunUntil(() => response != null, 100);

                // A refused purchase must leave both cash and slot count where the first purchase
                // put them.
                Assert.False(response);
                Assert.Equal(cash - 100, currency.GetState().cash);
                Assert.Equal(slots + 1, player.GetState().partySlots);

                // Single throws unless exactly one EventType feature has the id Gala. The same
                // object is read again after the unlock, so the test relies on the unlock changing
                // this instance.
                var gala = run.Get<EventFeatureStateModel>().GetFeatures("EventType").Single(f => f.id == "Gala");
                // Gala has to start locked, or the later unlock would prove nothing.
                Assert.True(gala.locked);
                // Set from the unlock response listener; null until that answer arrives.
                bool? unlocked = null;
                // The listener records only the success flag and ignores the item id it is given.
                run.Get<UnlockEventItemResponseSignal>().AddListener((id, ok) => unlocked = ok);
                // A price the player cannot pay, as for the refused slot above.
                run.Get<UnlockEventItemRequestSignal>().Dispatch("Gala", new CostData { type = "Cash", value = cash * 10 });
                GameRun.RunUntil(() => unlocked != null, 100);
                Assert.False(unlocked);
                // A refused unlock leaves the feature locked.
                Assert.True(gala.locked);

                unlocked = null;
                // The same unlock at 100 Cash, which she can pay.
                run.Get<UnlockEventItemRequestSignal>().Dispatch("Gala", new CostData { type = "Cash", value = 100 });
                GameRun.RunUntil(() => unlocked != null, 100);
                Assert.True(unlocked);
                Assert.False(gala.locked);
                // Two charges of 100 have been taken in total: the slot and the unlock.
                Assert.Equal(cash - 200, currency.GetState().cash);

                // Sends the local state to the server right away instead of waiting for the next
                // timed sync.
                run.Get<ModelSyncService>().ForceImmediateSync();
                // Only the game's own player exists on the server in this test, so Single picks
                // it.
                var server = run.Server.Store.Players.Single();
                // Polls the server store for up to 400 frames (20 s), because the sync answer
                // arrives over HTTP while frames run.
                Assert.True(GameRun.RunUntil(() => (int)server.State("playerState")["partySlots"] == slots + 1 && (int)server.State("currencyState")["cash"] == cash - 200, 400));
            }
        }
    
        /// <summary>
        /// A pure calculation with no game running.
        /// </summary>
        [Fact]
        public void ThePoolsTwentyPercentPackDiscountChargesTheExactShareOfARoundPrice()
        {
            // PartyOutfitPackDiscount (selection_pool_config) gives 20% off; 600 then costs 480, not 481.
            var costs = new List<CostData> { new CostData { type = "Cash", value = 600 } };
            // The list is passed by ref and its entries' values are lowered; 20% of 600 is 120, so
            // 600 - 120 = 480. The call returns true.
            Assert.True(CostData.GiveDiscount(ref costs, 20));
            Assert.Equal(480, costs[0].value);
        }

        /// <summary>
        /// Plans a party with the Sporty dress code and checks the outfit pack the closet offers,
        /// what its purchase charges, and that the bought items end up in her inventory and on the
        /// party.
        /// </summary>
        [Fact]
        public void ThePartyClosetOffersThePackOfItsDressCodeOnHerAndItsBuyChargesItsDiscountedPriceOnceAndDressesTheParty()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                var inventory = run.Get<InventoryStateModel>();
                var outfit = run.Get<OutfitStateModel>();
                // Extra cash so that the setup costs and the pack price can both be charged
                // without a refusal.
                currency.IncreaseCash(1000);
                // The closet scene must exist before the setup asks for the party's outfit, or
                // there is no panel to open.
                ClosetScene();
                // The dress code passed here decides which pack is offered; SportyPack is expected
                // below.
                CreateParty(run, "Sporty");

                // The closet offers the Sporty pack: its panel opens once she wears it.
                SuggestedOutfitView offer = null;
                // The view is stored in the lambda as soon as FindObjectOfType returns it, so the
                // loop both waits for the view and keeps it.
                Assert.True(GameRun.RunUntil(() => (offer = Object.FindObjectOfType<SuggestedOutfitView>()) != null, 400));
                // The offer's data comes from the create service, not from the view.
                var pack = run.Get<PartyCreateService>().suggestedOutfitData;
                Assert.Equal("SportyPack", pack.id);
                Assert.Equal("Sporty", offer.uiPartyName.text);
                // The panel shows the value of the first discounted cost as plain text.
                Assert.Equal(pack.costsAfterDiscount[0].value.ToString(), offer.uiPriceAfterDiscount.text);
                // The pack's total after the discount has to be strictly below its total before.
                Assert.True(pack.costsAfterDiscount.Sum(c => c.value) < pack.costsBeforeDiscount.Sum(c => c.value));
                // She already wears every item of the pack while it is only offered, before she
                // has bought it.
                Assert.All(pack.itemsIds, id => Assert.True(outfit.IsWearingItem(id), id));
                // Balances taken after the offer is shown and before the purchase, so only the
                // pack's charge is measured.
                int cash = currency.GetState().cash, diamonds = currency.GetState().diamonds;

                // The same handler the panel's buy button calls.
                offer.BuySuggestedOutfit();

                var invitations = run.Get<PartyInvitationSharedModel>();
                // The party exists once the server has given it an id; up to 2000 frames, which is
                // 100 s of game time.
                Assert.True(GameRun.RunUntil(() => invitations.GetOwnedParties().Any(), 2000));
                // Each currency loses exactly the sum of its own discounted costs; a currency with
                // no cost in the pack sums to 0 and must stay unchanged.
                Assert.Equal(cash - pack.costsAfterDiscount.Where(c => c.type == "Cash").Sum(c => c.value), currency.GetState().cash);
                Assert.Equal(diamonds - pack.costsAfterDiscount.Where(c => c.type == "Diamonds").Sum(c => c.value), currency.GetState().diamonds);
                // The purchase also grants every item of the pack to her inventory.
                Assert.All(pack.itemsIds, id => Assert.True(inventory.HasOwnedItem(id), id));
                // Both sides are sorted by id, so the order of the party's outfit items does not
                // matter, only the set of ids.
                Assert.Equal(pack.itemsIds.OrderBy(id => id), invitations.GetOwnedParties().Single().guestData.outfitItems.Select(i => i.id).OrderBy(id => id));
            }
        }

        /// <summary>
        /// Plans a party and checks the charge, the slot, the stored party and what the server
        /// returns to the player.
        /// </summary>
        [Fact]
        public void PlanningAPartyPaysItsCostsOnceTheServerGivesItAnIdAndItTakesASlot()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                int cash = currency.GetState().cash;

                // PlanParty returns only once the server has given the party an id.
                var party = PlanParty(run);

                // 80 is the Garden theme (50) plus Pizza catering (30) from CreateParty; the
                // Casual dress code costs nothing. CreateParty checks that nothing was charged
                // before the server answered.
                Assert.Equal(cash - 80, currency.GetState().cash);
                // Exactly one upcoming party is owned, and it is the one just planned.
                Assert.Equal(party.id, run.Get<PartyInvitationSharedModel>().GetOwnedUpcomingParties().Single().id);
                // Her own party counts as accepted for her.
                Assert.True(party.IsAccepted());
                // Reads the party as the server store saved it, not through the game.
                var stored = run.Server.Store.LoadParty(party.id);
                Assert.Equal("Garden", (string)stored["theme"]);
                // The first stored guest carries the canvas shoes she picked in PlanParty.
                Assert.Contains(stored["guests"][0]["outfitItems"].AsArray(), item => (string)item["id"] == "CanvasShoes");
                // The confirmation dialog opens once the party is set.
                Assert.NotNull(Object.FindObjectOfType<PartyIsSetDialog>());
                run.Get<ModelSyncService>().ForceImmediateSync();
                var me = run.Server.Store.Players.Single();
                // A function rather than a value, so each call fetches the player again; each poll
                // below makes two requests.
                System.Func<JsonNode> server = () => Call(run, "players/" + me.Id, me.Token);
                // The server must show both the lowered cash and a party invitation row with the
                // new party's id.
                Assert.True(GameRun.RunUntil(() => (int)server()["playerData"]["currencyState"]["cash"] == cash - 80 && server()["listStateData"]["party_invitation_shared"].AsArray().Any(r => (string)r["id"] == party.id), 2000));
            }
        }

        /// <summary>
        /// A later setup step starting must undo a dress code tap that was never confirmed, leaving
        /// the list on the confirmed choice.
        /// </summary>
        [Fact]
        public void AnotherPartyStepStartingPutsTheDressCodeListBackOnTheChosenDressCode()
        {
            using (var run = new GameRun())
            {
                // The checklist and preview are built as in CreateParty, because the setup signals
                // expect them.
                JobScenes.Part<PartyStepChecklistView>(null, "Checklist", true, typeof(CanvasGroup));
                JobScenes.Part<PartyPreviewView>(null, "Preview", true);
                var dressCode = JobScenes.Part<PartyStepButtonView>(null, "DressCode", true, typeof(CanvasGroup));
                // The step type marks this button's list as the dress code list.
                dressCode.stepType = PartyStepType.DressCode;
                // The list builds its rows from this prefab.
                dressCode.ListView.prefabData.itemPrefab = JobScenes.Part<PartyOptionListItemView>(null, "Option", true).gameObject;
                // Up to 20 frames (1 s) for the list to fill with three dress code options.
                Assert.True(GameRun.RunUntil(() => dressCode.ListView.ItemList.Count == 3, 20));

                // Catering and then Glam are chosen; she taps Sporty, then the theme step starts.
                run.Get<StartPartySetupSignal>().Dispatch(false);
                run.Get<PartySetupStepEndedSignal>().Dispatch(PartyStepType.Catering, "Pizza", new CostData("Cash", 30));
                // Glam is confirmed as the dress code for no cost.
                run.Get<PartySetupStepEndedSignal>().Dispatch(PartyStepType.DressCode, "Glam", new CostData());
                // Sporty is only toggled on in the list, without any step ending.
                dressCode.ListView.GetItemById("Sporty").toggle.isOn = true;
                // Starting the theme step is what must reset the list.
                run.Get<PartySetupStepStartedSignal>().Dispatch(PartyStepType.Theme);

                // The list is back on the confirmed Glam, not on the tapped Sporty.
                Assert.Equal("Glam", dressCode.ListView.SelectedItem.GetId());
            }
        }

        /// <summary>
        /// Hosts a party with one random guest: her party outfit on arrival, the score, the cash
        /// reward on collect, and her own outfit and no upcoming party back in Home.
        /// </summary>
        [Fact]
        public void AtHerPartySheWearsThePartyOutfitEarnsAScoreCollectsTheRewardsOnceAndLeavesInHerOwn()
        {
            using (var run = new GameRun())
            {
                // Planned first, so the party already has its server id before any other player
                // exists.
                var party = PlanParty(run);
                var scenes = run.Get<TabTale.SceneManager.ISceneManager>();
                var outfit = run.Get<OutfitStateModel>();
                var service = run.Get<PartyService>();
                var currency = run.Get<CurrencyStateModel>();
                // Cash after planning, so the setup costs are left out of the reward check.
                int cash = currency.GetState().cash;

                // The open house brings another player as a random guest.
                string guest = Call(run, "players?playerId=0", null, new JsonObject())["playerId"].ToString();
                // The other player is created before the party is entered, so the open house can
                // bring them in.
                var controller = GoToParty(run, party.id);
                // Single fails unless that player shows up exactly once among the party's guests.
                var came = service.PartyData.guests.Single(g => g.guestId == guest);
                Assert.Equal(PartyGuestData.GuestType.RandomGuest, came.guestType);
                // The guest comes with an accepted or attended status and an outfit of at least
                // one item.
                Assert.True(came.IsAcceptedOrAttended() && came.outfitItems.Count > 0);
                // At the party she wears the canvas shoes picked for it, not her everyday
                // sneakers.
                Assert.True(outfit.IsWearingItem("CanvasShoes"));
                Assert.False(outfit.IsWearingItem("BasicSneakers"));

                // The party: after the movie, the music and catering buttons score, and the end button opens the score modal.
                Assert.True(controller.endPartyButton.gameObject.activeSelf);
                // Exactly one guest avatar is shown, and it is that player.
                Assert.Equal(guest, controller.avatars.guestsInParty.Single().data.guestId);
                // Her avatar's shoe is matched by the start of its item name, not by the full
                // name.
                Assert.Contains(controller.avatars.player.avatar.Outfit.Values, b => b.Item.name.StartsWith("CanvasShoes"));
                // Music and catering are used before the party is ended, so the score below has
                // something to count.
                controller.playMusicButton.OnClick();
                controller.cateringButton.OnClick();
                // The handler the end button calls.
                controller.OnEndPartyButtonClicked();
                // Waits for both the score modal and the end-of-party reward, since they do not
                // have to arrive in the same frame.
                Assert.True(GameRun.RunUntil(() => Object.FindObjectOfType<PartyScoreView>() != null && service.EarnedScore.endPartyReward != null, 100));
                Assert.True(service.EarnedScore.total > 0);
                // Only Cash rewards are added up, so the cash check below compares like with like.
                int reward = service.EarnedScore.endPartyReward.rewardItems.Where(r => r.type == "Cash").Sum(r => r.value);
                Assert.True(reward > 0);

                // Collecting the rewards leaves the party for Home.
                Object.FindObjectOfType<PartyScoreView>().OnCollectClick();
                Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "Home" && scenes.IsCurrentSceneReady, 2000));
                // The reward is added once: for example, 420 before collecting and a reward of 60
                // gives 480.
                Assert.Equal(cash + reward, currency.GetState().cash);
                // In Home she is back in her own sneakers and no longer in the party shoes.
                Assert.True(outfit.IsWearingItem("BasicSneakers"));
                Assert.False(outfit.IsWearingItem("CanvasShoes"));
                // The ended party no longer counts as upcoming.
                Assert.Empty(run.Get<PartyInvitationSharedModel>().GetOwnedUpcomingParties());
            }
        }

        /// <summary>
        /// No other player exists, so no guest can come; the party must still load and be endable.
        /// </summary>
        [Fact]
        public void AtHerPartyWithNoGuestWhoCameSheStillHostsAndCanEndIt()
        {
            using (var run = new GameRun())
            {
                // The party id from PlanParty goes straight into GoToParty.
                var controller = GoToParty(run, PlanParty(run).id);
                // No guest avatar is placed.
                Assert.Empty(controller.avatars.guestsInParty);
                Assert.True(controller.endPartyButton.gameObject.activeSelf);
                controller.OnEndPartyButtonClicked();
                Assert.True(GameRun.RunUntil(() => Object.FindObjectOfType<PartyScoreView>() != null, 100));
            }
        }

        /// <summary>
        /// The chat game with one guest: her topic, the guest's roulette, a video answer that
        /// starts another round, then the face-off, the guest's friend request and the score.
        /// </summary>
        [Fact]
        public void AtHerPartyTheGiftOpensTheChatGameAWatchedVideoContinuesItAndTheFaceoffAndAFriendRequestEndIt()
        {
            using (var run = new GameRun())
            {
                var party = PlanParty(run);
                // Created before GoToParty so that one guest comes to the party.
                string guest = Call(run, "players?playerId=0", null, new JsonObject())["playerId"].ToString();
                var controller = GoToParty(run, party.id);
                // The one guest spot holding that player.
                var spot = controller.avatars.guestsInParty.Single();
                controller.playMusicButton.OnClick();
                controller.cateringButton.OnClick();
                // The gift button is created under the guest spot's gift placeholder; tapping it
                // opens the chat game.
                spot.giftPlaceHolder.GetComponentInChildren<GiveRewardBtn>().OnClick();

                // The chat game: her topic, the guest's roulette spins and closes (its clip's end event).
                var chat = controller.avatars.player.conversation.answersList;
                // Waits for her topic choices to appear in her own bubble.
                Assert.True(GameRun.RunUntil(() => chat.ItemList.Count > 0, 200));
                chat.ItemList.First().OnClick();
                // Choosing a topic makes the guest's roulette active at once, without any frame
                // running.
                Assert.True(spot.roulette.IsActive);
                spot.roulette.OnOpenClick();
                // The roulette's outcome shows after its spin.
                Assert.True(GameRun.RunUntil(() => spot.roulette.outcomeContainer.activeSelf, 100));
                // No animation clip runs here, so the private end handler is called by reflection.
                // GetMethod returns null if the name no longer matches, and Invoke then throws.
                typeof(PartyRouletteBubble).GetMethod("OnCloseComplete", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(spot.roulette, null);

                // The guest offers to go on: the video answer plays an ad, and the chat game starts again.
                var offer = spot.conversation.answersList;
                // The guest's offer has three answers.
                Assert.True(GameRun.RunUntil(() => offer.ItemList.Count == 3, 200));
                // The ad plugin's rewarded-ad counter before the answer, so exactly one new ad can
                // be checked.
                int ads = TabTale.Plugins.PSDK.PSDKMgr.Instance.RewardedAdsShown, again = 0;
                // Counts each expansion of her bubble; a second chat round opens it again.
                controller.avatars.player.conversation.ExpandEvent += () => again++;
                // The middle answer of the three is the video answer.
                offer.ItemList[1].OnClick();
                // The chat reopens once, after the ad.
                Assert.True(GameRun.RunUntil(() => again == 1, 200));
                Assert.Equal(ads + 1, TabTale.Plugins.PSDK.PSDKMgr.Instance.RewardedAdsShown);
                // The controller is back in the topic conversation state.
                Assert.Equal(PartyControllerView.PartyState.TopicConversation, controller.partyState);

                // A second round, then she stops: the face-off, its rank panel, the guest's friend request, the score.
                chat.ItemList.First().OnClick();
                // The second round's roulette, driven as in the first.
                spot.roulette.OnOpenClick();
                Assert.True(GameRun.RunUntil(() => spot.roulette.outcomeContainer.activeSelf, 100));
                typeof(PartyRouletteBubble).GetMethod("OnCloseComplete", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(spot.roulette, null);
                // Waits until the answers are filled and also shown again in the scene.
                Assert.True(GameRun.RunUntil(() => offer.ItemList.Count == 3 && offer.gameObject.activeInHierarchy, 200));
                // The last answer stops the chat and leads to the face-off.
                offer.ItemList.Last().OnClick();
                Assert.True(GameRun.RunUntil(() => Object.FindObjectOfType<FashionFaceoffRankPanelView>() != null, 400));
                // Continuing from the rank panel leads to the guest's friend request.
                Object.FindObjectOfType<FashionFaceoffRankPanelView>().OnContinueClick();
                // The friend request has two answers.
                Assert.True(GameRun.RunUntil(() => offer.ItemList.Count == 2, 200));
                // The first answer accepts it and goes on to the score.
                offer.ItemList.First().OnClick();
                Assert.True(GameRun.RunUntil(() => Object.FindObjectOfType<PartyScoreView>() != null, 200));
                // Accepting records a relation of status Invite for that player.
                Assert.Equal(RelationStatus.Invite, run.Get<RelationSharedModel>().GetRelation(guest).status);
            }
        }

        /// <summary>
        /// As a guest: the host's gift, the face-off, the host's friend request and the way back to
        /// Home.
        /// </summary>
        [Fact]
        public void AsAGuestSheGetsTheHostsGiftFacesOffAndGoesHome()
        {
            using (var run = new GameRun())
            {
                // Used to give the due date in the server's time format.
                var time = run.Get<ServerTimeService>();
                // Only the game's own player exists at this point.
                string me = run.Server.Store.Players.Single().Id.ToString();
                // Another player's party, which she has accepted.
                var host = Call(run, "players?playerId=0", null, new JsonObject());
                // Builds one accepted guest entry (invitationStatus 2) with a basic outfit and one
                // makeup item, for the given id and guest type.
                System.Func<string, int, JsonObject> guest = (id, type) => new JsonObject { ["guestId"] = id, ["guestType"] = type, ["invitationStatus"] = 2, ["name"] = id, ["level"] = 1, ["outfitItems"] = new JsonArray(new[] { "BasicTee", "BasicJeans", "BasicSneakers" }.Select(i => (JsonNode)new JsonObject { ["id"] = i }).ToArray()), ["makeupItems"] = new JsonArray(new JsonObject { ["id"] = "SmokyEyes", ["color"] = "6B4E9B" }) };
                // The host posts the party with its own token: due in one hour, listing the host
                // with guestType 4 and her with 1.
                var party = Call(run, "events/parties", (string)host["token"], new JsonObject { ["ownerName"] = "Bea", ["theme"] = "Neon", ["catering"] = "Sushi", ["dressCode"] = "Glam", ["dueDate"] = time.ToServerString(time.GetLocalTime().AddHours(1)), ["guests"] = new JsonArray(guest(host["playerId"].ToString(), 4), guest(me, 1)) });
                // Pulls the new party into the game.
                run.Get<ModelSyncService>().ForceImmediateSync();
                // Up to 2000 frames (100 s) for the invited party to show as upcoming.
                Assert.True(GameRun.RunUntil(() => run.Get<PartyInvitationSharedModel>().GetUpcomingParties().Any(), 2000));

                // The host greets her with a gift; opening it starts the face-off; then the host's friend request; home.
                var controller = GoToParty(run, party["id"].ToString());
                // The only other avatar at the party is the host.
                var hostSpot = controller.avatars.guestsInParty.Single();
                Assert.Equal(host["playerId"].ToString(), hostSpot.data.guestId);
                // As a guest she has no music button.
                Assert.False(controller.playMusicButton.gameObject.activeSelf);
                var chat = hostSpot.conversation.answersList;
                // The host's greeting offers a single answer.
                chat.ItemList.Single().OnClick();
                // The gift appears only after the greeting is answered.
                Assert.True(GameRun.RunUntil(() => hostSpot.giftPlaceHolder.GetComponentInChildren<GiveRewardBtn>() != null, 100));
                hostSpot.giftPlaceHolder.GetComponentInChildren<GiveRewardBtn>().OnClick();
                // Opening the gift starts the face-off; its rank panel appears when it ends.
                Assert.True(GameRun.RunUntil(() => Object.FindObjectOfType<FashionFaceoffRankPanelView>() != null, 400));
                Object.FindObjectOfType<FashionFaceoffRankPanelView>().OnContinueClick();
                // After the face-off the host's friend request offers two answers.
                Assert.True(GameRun.RunUntil(() => chat.ItemList.Count == 2, 200));
                chat.ItemList.First().OnClick();
                var scenes = run.Get<TabTale.SceneManager.ISceneManager>();
                // Answering it sends her back to Home.
                Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "Home" && scenes.IsCurrentSceneReady, 2000));
                // Accepting the request records the host with status Invite.
                Assert.Equal(RelationStatus.Invite, run.Get<RelationSharedModel>().GetRelation(host["playerId"].ToString()).status);
            }
        }

        /// <summary>
        /// The player, who owns canvas shoes, plans a party from Home: Garden, Pizza, Casual, open house, in those shoes.
        /// </summary>
        static PartyInvitationSharedData PlanParty(GameRun run)
        {
            // She is given the canvas shoes first, so that she can pick them for the party.
            run.Get<InventoryStateModel>().AddItemToInventory(run.Get<OutfitItemConfigModel>().GetConfig("CanvasShoes"));
            // The closet scene must exist before the setup asks for the party outfit.
            var closet = ClosetScene();
            CreateParty(run, "Casual");

            // The closet opens in party mode; she picks the canvas shoes and closes it.
            Assert.True(GameRun.RunUntil(() => closet.gameObject.activeSelf, 100));
            // Picks the shoes as a tap on them in the party closet would.
            run.Get<InventoryItemSelectedForPartySignal>().Dispatch("CanvasShoes");
            // Closing the closet ends the outfit step and creates the party.
            closet.ClosePanel();
            var invitations = run.Get<PartyInvitationSharedModel>();
            // Up to 2000 frames (100 s) for the server to give the party an id.
            Assert.True(GameRun.RunUntil(() => invitations.GetOwnedParties().Any(), 2000));
            // Single assumes this is her only owned party.
            return invitations.GetOwnedParties().Single();
        }

        /// <summary>From Home, the party button and the checklist: Garden, Pizza, the dress code, open house; then the party's outfit is asked for.</summary>
        static void CreateParty(GameRun run, string dressCode)
        {
            var currency = run.Get<CurrencyStateModel>();
            // The checklist's create button is used twice below: after the paid steps and after
            // the guest step.
            var checklist = JobScenes.Part<PartyStepChecklistView>(null, "Checklist", true, typeof(CanvasGroup));
            JobScenes.Part<PartyPreviewView>(null, "Preview", true);
            // Cash before the setup, to check that the steps charge nothing on their own.
            int cash = currency.GetState().cash;

            // The party button starts the setup; the step buttons end the theme, catering and dress code steps.
            run.Get<StartPartySetupSignal>().Dispatch(false);
            // Each Dispatch ends one step with its choice and cost, in the order theme, catering,
            // dress code.
            var stepEnded = run.Get<PartySetupStepEndedSignal>();
            // Theme: Garden, 50 Cash.
            stepEnded.Dispatch(PartyStepType.Theme, "Garden", new CostData("Cash", 50));
            // Catering: Pizza, 30 Cash.
            stepEnded.Dispatch(PartyStepType.Catering, "Pizza", new CostData("Cash", 30));
            // The dress code costs nothing.
            stepEnded.Dispatch(PartyStepType.DressCode, dressCode, new CostData());
            // The first create press goes on to the guest step.
            checklist.OnCreatePartyClicked();
            // Nothing is charged yet; the 80 is taken only once the server gives the party an id.
            Assert.Equal(cash, currency.GetState().cash);

            // The guests screen's start button: an open house party with random guests.
            var service = run.Get<PartyCreateService>();
            // The guest step's choice: random guests, an open house party.
            service.PartyData.InviteRandomGuests();
            // The flag is set directly, as the guests screen's start button would set it, and that
            // step is then ended.
            service.isGuestSelectionStepDone = true;
            stepEnded.Dispatch(PartyStepType.Guests, "ok", new CostData());
            // The second create press finishes the setup; the party outfit is asked for next.
            checklist.OnCreatePartyClicked();
        }

        /// <summary>The Home scene's avatar holder, closet panel (its prefab), UI root and camera.</summary>
        static InnerPopUpOpenClose ClosetScene()
        {
            // Tagged so that code looking for the avatar holder by tag finds it.
            new GameObject("AvatarHolder", typeof(TabTale.CityGirl.AvatarSystem.LocalAvatarZone)).tag = "AvatarHolder";
            // The closet panel is built from its Resources prefab; the caller opens and closes it
            // through this component.
            var closet = Object.Instantiate(Resources.Load<GameObject>("InventoryPanel/InventoryPanel")).GetComponent<InnerPopUpOpenClose>();
            JobScenes.Part<AvatarRotateController>(null, "Rotate", true, typeof(TabTale.TouchToRotate));
            JobScenes.Part<MaskHolder>(null, "Mask", true);
            // Tags for the overlay UI root and the main camera, which the game looks up by tag.
            new GameObject("UIRoot").tag = "OverlayUIRoot";
            new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
            // The condition is never true, so exactly five frames (0.25 s) run and the false
            // result is ignored; this gives the new objects their first frames.
            GameRun.RunUntil(() => false, 5);
            return closet;
        }

        /// <summary>
        /// A slot bought for an extra party and then given back on cancel, without a second refund.
        /// </summary>
        [Fact]
        public void CancellingTheSetupOfAnExtraPartyRefundsTheSlotOnce()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                JobScenes.Part<PartyStepChecklistView>(null, "Checklist", true, typeof(CanvasGroup));
                JobScenes.Part<PartyPreviewView>(null, "Preview", true);
                // The button whose click handler cancels the setup.
                var cancel = JobScenes.Part<PartySetupCancelButtonView>(null, "Cancel", true);
                // Five frames so the new views run their first frames before the signals.
                GameRun.RunUntil(() => false, 5);
                // The price of an extra event; its first entry is charged in diamonds, as the
                // checks below expect.
                var cost = run.Get<EventFeatureStateModel>().GetExtraEventCost();
                // Diamond balance before the slot purchase.
                int diamonds = currency.GetState().diamonds;

                // The party button's "plan another party": the slot is bought, then the setup starts.
                run.Get<PurchaseSlotRequestSignal>().Dispatch(cost.Take(1).ToList());
                // True here marks a setup for an extra party, whose slot was just bought.
                run.Get<StartPartySetupSignal>().Dispatch(true);
                // The slot's price is taken at once.
                Assert.Equal(diamonds - cost[0].value, currency.GetState().diamonds);
                // Cancelling gives the diamonds back.
                cancel.OnCancelPartyBtnClick();
                Assert.Equal(diamonds, currency.GetState().diamonds);

                // The next scene start collects what is left pending.
                run.Get<StartSceneSignal>().Dispatch("Home");
                // Starting a scene again must not give the refund a second time.
                Assert.Equal(diamonds, currency.GetState().diamonds);
            }
        }

        /// <summary>
        /// Two invitations from another player: one accepted in a chosen outfit, one declined; both
        /// answers are then seen by the server and on the host's parties.
        /// </summary>
        [Fact]
        public void AnInvitationIsAcceptedInTheChosenOutfitOrDeclinedAndSynced()
        {
            using (var run = new GameRun())
            {
                var invitations = run.Get<PartyInvitationSharedModel>();
                var time = run.Get<ServerTimeService>();
                // The game's own player, the only one on the server before the host is created.
                var player = run.Server.Store.Players.Single();
                string me = player.Id.ToString();
                // Another player plans two parties and invites this one.
                var host = Call(run, "players?playerId=0", null, new JsonObject());
                // Two parties two and three hours ahead, each inviting her with invitationStatus
                // 1.
                foreach (int hours in new[] { 2, 3 })
                    Call(run, "events/parties", (string)host["token"], new JsonObject { ["ownerName"] = "Bea", ["theme"] = "Neon", ["catering"] = "Pizza", ["dressCode"] = "Glam", ["dueDate"] = time.ToServerString(time.GetLocalTime().AddHours(hours)), ["guests"] = new JsonArray(new JsonObject { ["guestId"] = me, ["guestType"] = 1, ["invitationStatus"] = 1 }) });
                // Pulls both invitations into the game.
                run.Get<ModelSyncService>().ForceImmediateSync();
                // Up to 2000 frames (100 s) for both to arrive.
                Assert.True(GameRun.RunUntil(() => invitations.GetInvitedParties().Count() == 2, 2000));
                // The order here is assumed to match the panel's list: the first cell is accepted
                // as parties[0].
                var parties = invitations.GetInvitedParties().ToList();

                // The invitations panel is built by hand, and its list is given a cell prefab.
                var panel = JobScenes.Part<PartyInvitationsPanelView>(null, "Invitations", true);
                panel.invitationsListView.prefabData.itemPrefab = JobScenes.Part<PartyInvitationCellView>(null, "Invitation", true).gameObject;
                // The closet asked for before her avatar is in the scene opens nothing and leaves nothing behind.
                run.Get<OpenClosetSignal>().Dispatch();
                // The closet scene is built only after the early closet request.
                var closet = ClosetScene();
                panel.OpenPanel();
                // Accepting asks for the party outfit, so the closet opens.
                panel.invitationsListView.ItemList[0].OnClickAccept();

                // The closet opens for the party outfit: she picks the canvas shoes and closes it.
                Assert.True(GameRun.RunUntil(() => closet.gameObject.activeSelf, 100));
                // Picks the shoes as a tap in the closet would, then closes the closet.
                run.Get<InventoryItemSelectedForPartySignal>().Dispatch("CanvasShoes");
                closet.ClosePanel();
                var accepted = invitations.GetSharedItem(parties[0].id);
                // The first invitation is now accepted, and its guest entry holds the shoes.
                Assert.True(accepted.IsAccepted());
                Assert.Contains(accepted.guestData.outfitItems, item => item.id == "CanvasShoes");
                // Her own outfit is unchanged; the chosen shoes belong only to the invitation.
                Assert.True(run.Get<OutfitStateModel>().IsWearingItem("BasicSneakers"));

                // The second invitation's cell is found by party id, not by position.
                panel.invitationsListView.ItemList.Single(cell => cell.GetId() == parties[1].id).OnClickDecline();
                Assert.Equal(PartyGuestData.InvitationStatus.Declined, invitations.GetSharedItem(parties[1].id).guestData.invitationStatus);
                // Reads her guest entry for one party from the server's copy of her player data.
                System.Func<string, JsonNode> row = id => Call(run, "players/" + me, player.Token)["listStateData"]["party_invitation_shared"].AsArray().Single(r => (string)r["id"] == id)["guestData"];
                // On the server, 2 marks the accepted invitation and 3 the declined one; up to
                // 2000 frames for the sync.
                Assert.True(GameRun.RunUntil(() => (int)row(parties[0].id)["invitationStatus"] == 2 && (int)row(parties[1].id)["invitationStatus"] == 3, 2000));
                Assert.Contains(row(parties[0].id)["outfitItems"].AsArray(), item => (string)item["id"] == "CanvasShoes");
                // The host's parties have her answers.
                var guest = Call(run, "events/parties/" + parties[0].id, player.Token)["guests"].AsArray().Single(g => (string)g["guestId"] == me);
                // The host's stored party also lists her as accepted in the shoes.
                Assert.Equal(2, (int)guest["invitationStatus"]);
                Assert.Contains(guest["outfitItems"].AsArray(), item => (string)item["id"] == "CanvasShoes");
                // And the second party lists her as declined.
                Assert.Equal(3, (int)Call(run, "events/parties/" + parties[1].id, player.Token)["guests"].AsArray().Single(g => (string)g["guestId"] == me)["invitationStatus"]);
            }
        }

        /// <summary>
        /// Her upcoming party's slot: go. Once the scene has loaded, its content shows and the controller runs the opening movie.
        /// </summary>
        static PartyControllerView GoToParty(GameRun run, string partyId)
        {
            // The scene manager whose current scene and readiness are polled below.
            var scenes = run.Get<TabTale.SceneManager.ISceneManager>();
            GameObject content = null;
            UnityEngine.SceneManagement.SceneManager.SceneBuilders["HomeParty"] = scene => content = PartyScene();
            // The party's go button sends this signal with the party id.
            run.Get<GotoPartySignal>().Dispatch(partyId);
            // Up to 2000 frames (100 s) for the scene to load and be ready.
            Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "HomeParty" && scenes.IsCurrentSceneReady, 2000));
            // The content is built inactive and shown only now, so its views start after the scene
            // is ready.
            content.SetActive(true);
            var controller = content.GetComponentInChildren<PartyControllerView>();
            // The opening movie is over when its mask is hidden; up to 400 frames (20 s).
            Assert.True(GameRun.RunUntil(() => !controller.movieModeView.movieModeMask.activeSelf, 400));
            return controller;
        }

        /// <summary>
        /// The party scene's pieces: the load step that caches the party, camera and edges, the guest spots with their
        /// chat bubbles, the music and catering buttons, the score bar, movie mode, pickups and the controller. The
        /// controller's part is returned inactive, to be shown once the scene has loaded.
        /// </summary>
        static GameObject PartyScene()
        {
            // The load step, camera and edges live under this root, while the content is kept
            // separate and built inactive.
            var root = new GameObject("Party");
            JobScenes.Part<CachePartyAction>(root, "Cache");
            // The camera and its movement data are shared by the bounds fixer, the controller and
            // the movie's camera move.
            var camera = JobScenes.Part<Camera>(root, "Camera");
            var moves = JobScenes.Part<CameraMovementData>(root, "CameraData");
            moves.contentCamera = camera;
            moves.cameraTransform = camera.transform;
            moves.allowHorizontalMove = true;
            // Four edge transforms bound the camera's movement.
            moves.sceneEdges = new SceneEdges { left = JobScenes.Part<Transform>(root, "Left"), right = JobScenes.Part<Transform>(root, "Right"), top = JobScenes.Part<Transform>(root, "Top"), bottom = JobScenes.Part<Transform>(root, "Bottom") };
            JobScenes.Part<FixCameraToBoundaries>(root, "Bounds").movementData = moves;
            var content = new GameObject("Content");
            // Inactive before any component is added, so none of them starts until GoToParty shows
            // the content.
            content.SetActive(false);
            var party = JobScenes.Part<PartyControllerView>(content, "Controller");
            party.sceneCameraSettings = moves;
            var avatars = party.avatars = JobScenes.Part<PartyAvatarsView>(content, "Avatars");
            // Four guest spots, each with a rank view, a chat bubble with an answer list and a
            // roulette.
            avatars.placeHolders = Enumerable.Range(0, 4).Select(i =>
            {
                var spot = JobScenes.Part<PartyAvatar>(content, "Spot" + i);
                // The spot's own transform is used both for the avatar and for the gift.
                spot.placeHolder = spot.transform;
                spot.giftPlaceHolder = spot.transform;
                spot.guestRankView = JobScenes.Part<PartyGuestRankView>(spot.gameObject, "Rank");
                spot.guestRankView.icon = spot.guestRankView.gameObject.AddComponent<Image>();
                spot.guestRankView.rankTxt = JobScenes.Part<Text>(spot.guestRankView.gameObject, "RankText");
                // The chat bubble and its answer list, which the tests click through.
                spot.conversation = JobScenes.Part<ConversationView>(spot.gameObject, "Bubble");
                spot.conversation.layoutView = spot.conversation.gameObject.AddComponent<ConversationLayoutView>();
                spot.conversation.answersList = JobScenes.Part<AnswersListView>(spot.conversation.gameObject, "Answers");
                var roulette = spot.roulette = JobScenes.Part<PartyRouletteBubble>(spot.gameObject, "Roulette");
                // The roulette gets an Animator, though no clip is set on it.
                roulette.gameObject.AddComponent<Animator>();
                // Both closed sides of the roulette share one object.
                roulette.closedRight = roulette.closedLeft = JobScenes.Part<Transform>(roulette.gameObject, "Closed").gameObject;
                roulette.opened = JobScenes.Part<Transform>(roulette.gameObject, "Opened").gameObject;
                roulette.answerImage = JobScenes.Part<Image>(roulette.gameObject, "Answer");
                // An empty list of other images.
                roulette.otherImages = new List<Image>();
                roulette.titleTxt = JobScenes.Part<Text>(roulette.gameObject, "Title");
                // The outcome container, whose showing the tests wait for after a spin.
                roulette.outcomeContainer = JobScenes.Part<Transform>(roulette.gameObject, "Outcome").gameObject;
                roulette.outcomeSuccess = JobScenes.Part<Transform>(roulette.gameObject, "Success").gameObject;
                roulette.outcomeFailure = JobScenes.Part<Transform>(roulette.gameObject, "Failure").gameObject;
                return spot;
            }).ToList();
            // The music and catering action buttons that score during the party.
            party.playMusicButton = JobScenes.Part<ActionButtonView>(content, "Music");
            party.cateringButton = JobScenes.Part<ActionButtonView>(content, "Catering");
            // The party score bar, with its animated slider, animator, icon and title.
            var bar = party.partyFill = JobScenes.Part<ProgressBarView>(content, "Fill");
            var animated = bar.gameObject.AddComponent<UIAnimtedBar>();
            animated.slider = JobScenes.Part<Slider>(bar.gameObject, "Slider");
            bar.animValue = animated;
            bar.animator = bar.gameObject.AddComponent<Animator>();
            bar.icon = JobScenes.Part<Transform>(bar.gameObject, "Icon").gameObject;
            bar.gameObject.AddComponent<HudPropertyTitleView>().titleTxt = JobScenes.Part<Text>(bar.gameObject, "Title");
            party.goHomeButton = JobScenes.Part<Button>(content, "GoHome");
            // The end button, whose active state the tests check.
            party.endPartyButton = JobScenes.Part<Button>(content, "EndParty");
            party.endPartyButton.gameObject.AddComponent<Animator>();
            party.movieModeView = JobScenes.Part<PartyMovieModeView>(content, "Movie");
            // The mask whose hiding marks the end of the opening movie.
            party.movieModeView.movieModeMask = JobScenes.Part<Transform>(content, "Mask").gameObject;
            party.movieModeView.moveCameraToPoint = JobScenes.Part<MoveCameraToPoint>(content, "CameraMove");
            // The movie's camera move uses the same movement data as the scene camera.
            party.movieModeView.moveCameraToPoint.cameraMoveData = moves;
            party.rewardPickupsView = JobScenes.Part<RewardPickupsView>(content, "Pickups");
            party.themeParent = JobScenes.Part<Transform>(content, "Theme");
            party.cateringParent = JobScenes.Part<Transform>(content, "Catering");
            // The face-off intro and slider, with one Animator serving as both its hot and handle
            // animator.
            party.faceoffIntro = JobScenes.Part<Transform>(content, "FaceoffIntro").gameObject;
            party.faceoffSlider = JobScenes.Part<StyleSlider>(content, "FaceoffSlider");
            party.faceoffSlider.slider = JobScenes.Part<Slider>(party.faceoffSlider.gameObject, "Slider");
            party.faceoffSlider.hotAnimator = party.faceoffSlider.handleAnimator = party.faceoffSlider.slider.gameObject.AddComponent<Animator>();
            // The gift and pickup prefabs are plain objects carrying the needed component.
            party.giftPrefab = new GameObject("Gift", typeof(GiveRewardBtn));
            party.pickUpPrefab = new GameObject("Pickup", typeof(RewardWithTitleView));
            return content;
        }

        /// <summary>A request to the server stand-in as another client makes it: a GET, or a POST of the body.</summary>
        static JsonNode Call(GameRun run, string url, string token, JsonObject body = null)
        {
            // A new client for each call, disposed when the call returns.
            using (var http = new System.Net.Http.HttpClient())
            {
                // A POST whenever a body is given, even an empty one, otherwise a GET.
                var request = new System.Net.Http.HttpRequestMessage(body == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, run.Server.BaseUrl + url);
                if (body != null) request.Content = new System.Net.Http.StringContent(body.ToJsonString());
                // A missing token is sent as an empty header value.
                request.Headers.Add("token", token ?? "");
                // Blocks on the request and parses the reply body as JSON.
                return JsonNode.Parse(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// Friend requests between the game's player and three other players, made through the
        /// server, and how each side's status changes on accept, decline, invite and delete.
        /// </summary>
        [Fact]
        public void AFriendRequestAcceptDeclineAndDeleteChangeTheRelationAndTheOtherPlayerSeesIt()
        {
            // One HTTP client with the server's base address serves every call in this test.
            using (var run = new GameRun())
            using (var http = new System.Net.Http.HttpClient { BaseAddress = new System.Uri(run.Server.BaseUrl) })
            {
                var relations = run.Get<RelationSharedModel>();
                var sync = run.Get<ModelSyncService>();
                // Three other players log in to the server stand-in and sync as the game does.
                System.Func<string, string, JsonObject, JsonObject> call = (url, token, body) =>
                {
                    // Relative URLs are resolved against the client's base address.
                    var request = new System.Net.Http.HttpRequestMessage(body == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, url);
                    if (body != null) request.Content = new System.Net.Http.StringContent(body.ToJsonString());
                    request.Headers.Add("token", token);
                    // The reply is taken as a JSON object.
                    return JsonNode.Parse(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result).AsObject();
                };
                // Three other players are created on the server, and their ids are kept as
                // strings.
                var others = Enumerable.Range(0, 3).Select(i => call("players?playerId=0", "", new JsonObject())["playerId"].ToString()).ToArray();
                // Looks up a player's token in the server store by numeric id.
                System.Func<string, string> tokenOf = id => run.Server.Store.Get(long.Parse(id)).Token;
                // The status one player's stored relation list gives for another, or null if there
                // is none.
                System.Func<string, string, int?> statusSeenBy = (playerId, friendId) =>
                {
                    var rows = call("players/" + playerId, tokenOf(playerId), null)["listStateData"]["relation_shared"].AsArray();
                    // The last row with that id is the one read.
                    var row = rows.LastOrDefault(r => (string)r["id"] == friendId);
                    return row == null ? (int?)null : (int)row["status"];
                };
                // A request is made by posting an Invite row to the requester's own relation list.
                System.Action<string, string> invite = (from, to) => call("players/" + from, tokenOf(from), new JsonObject { ["listStateData"] = new JsonObject { ["relation_shared"] = new JsonArray(new JsonObject { ["id"] = to, ["status"] = (int)RelationStatus.Invite }) } });
                // The game's player is taken as the one with the lowest id.
                string me = run.Server.Store.Players.Min(p => p.Id).ToString();

                // Two other players' requests reach this player through the server.
                invite(others[0], me);
                // Two requests go out before a single sync.
                invite(others[1], me);
                sync.ForceImmediateSync();
                // Waits for the second request to reach the game; by then the first one is pending
                // as well.
                Assert.True(GameRun.RunUntil(() => relations.GetRelation(others[1]) != null, 3000));
                Assert.Equal(RelationStatus.PendingInvite, relations.GetRelation(others[0]).status);

                // She accepts the first request and declines the second.
                run.Get<RelationInviteReplySignal>().Dispatch(others[0], true);
                run.Get<RelationInviteReplySignal>().Dispatch(others[1], false);
                // The local statuses change at once, before any sync.
                Assert.Equal(RelationStatus.Friend, relations.GetRelation(others[0]).status);
                Assert.Equal(RelationStatus.Declined, relations.GetRelation(others[1]).status);
                sync.ForceImmediateSync();
                // After the sync, the first requester sees her as a friend.
                Assert.True(GameRun.RunUntil(() => statusSeenBy(others[0], me) == (int)RelationStatus.Friend, 3000));
                // The declined requester sees the request as rejected.
                Assert.Equal((int)RelationStatus.PendingRejected, statusSeenBy(others[1], me));
                // And her own stored row for the first requester is Friend.
                Assert.Equal((int)RelationStatus.Friend, statusSeenBy(me, others[0]));

                // She sends her own request to the third player, with the name and level shown in
                // it.
                run.Get<RelationInviteRequestSignal>().Dispatch(others[2], false, new PlayerStateData { name = "Bea", level = 2 });
                Assert.Equal(RelationStatus.Invite, relations.GetRelation(others[2]).status);
                // Deleting the first friend marks that relation as Deleted locally.
                run.Get<RelationDeleteRequestSignal>().Dispatch(others[0]);
                Assert.Equal(RelationStatus.Deleted, relations.GetRelation(others[0]).status);
                sync.ForceImmediateSync();
                // The third player sees a pending request from her.
                Assert.True(GameRun.RunUntil(() => statusSeenBy(others[2], me) == (int)RelationStatus.PendingInvite, 3000));
                // The deleted friend sees the relation as Deleted.
                Assert.Equal((int)RelationStatus.Deleted, statusSeenBy(others[0], me));
            }
        }
    }
}
