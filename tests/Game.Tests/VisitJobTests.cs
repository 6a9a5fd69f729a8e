/*
 * Each test starts a GameRun, logs in a second player over HTTP with LogInHost and posts her
 * outfit, inventory and player state, then drives the client through signals, UI callbacks and
 * hand-built scene objects. RunUntil polls the engine until a condition holds or its bound runs
 * out, and the tests check both client models and the server's store. Visit must finish before
 * VisitScene is built, and TakeSelfie expects the scene from VisitScene. The client's own player
 * is taken as the lowest id in the store, since the host logs in after the start.
 */
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using TabTale;
using TabTale.CityGirl;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Visits and borrowing, each from the game started into Home; the host is a second player who
    /// logs in to the server stand-in and syncs her own outfit.
    /// </summary>
    [Collection("Engine")]
    public class VisitJobTests
    {
        /// <summary>
        /// Used both as the worn outfit and as owned inventory; one test compares it in order,
        /// another as a sorted set.
        /// </summary>
        static readonly string[] HostOutfit = { "AnkleBoots", "DenimSkirt", "CropTop" };

        /// <summary>A second player on the stand-in server, dressed in HostOutfit, which she owns; returns her id.</summary>
        static string LogInHost(GameRun run)
        {
            using (var http = new HttpClient { BaseAddress = new System.Uri(run.Server.BaseUrl) })
            {
                // The POST has no body, and the blocking .Result calls keep the helper
                // synchronous; the response supplies playerId and the token used for the sync
                // below.
                var login = JsonNode.Parse(http.PostAsync("players?playerId=0", null).Result.Content.ReadAsStringAsync().Result);
                string id = login["playerId"].ToString();
                // Reads the server-side record directly so the sync can start from her current
                // inventory and default outfit items.
                var host = run.Server.Store.Get(long.Parse(id));
                // The cast to JsonNode makes the array match JsonArray's JsonNode[] constructor.
                var outfit = new JsonArray(HostOutfit.Select(i => (JsonNode)new JsonObject { ["id"] = i }).ToArray());
                // AsArray returns the array inside the record itself, so these appends land in her
                // stored state before it is cloned below.
                var inventory = host.State("inventoryState")["items"].AsArray();
                foreach (var item in HostOutfit) inventory.Add(new JsonObject { ["id"] = item, ["owner"] = "", ["expiry"] = "", ["isDisplayed"] = true });
                // DeepClone is needed because a JsonNode can have only one parent, and these nodes
                // are still attached to her record; adding them directly would throw.
                var states = new JsonObject
                {
                    ["outfitState"] = new JsonObject { ["items"] = outfit, ["defaultItems"] = host.State("outfitState")["defaultItems"].DeepClone() },
                    ["inventoryState"] = host.State("inventoryState").DeepClone(),
                    ["playerState"] = new JsonObject { ["name"] = "Hostess", ["level"] = 2 }
                };
                // The body wraps the states in "playerData", and the token header authenticates
                // the write; a failed sync fails here instead of surfacing later as a wrong visit.
                var sync = new HttpRequestMessage(HttpMethod.Post, "players/" + id) { Content = new StringContent(new JsonObject { ["playerData"] = states }.ToJsonString()) };
                sync.Headers.Add("token", (string)login["token"]);
                Assert.True(http.SendAsync(sync).Result.IsSuccessStatusCode);
                return id;
            }
        }

        /// <summary>What the phone's visit button does, until the Visit scene is up.</summary>
        static void Visit(GameRun run, string playerId)
        {
            // An empty id asks for a random visit; the other tests pass the host's id.
            run.Get<VisitSignal>().Dispatch(playerId);
            // Both checks are needed: the current scene can already be named Visit before it has
            // finished loading.
            Assert.True(GameRun.RunUntil(() => GameApplication.Instance.SceneManager.CurrentScene == "Visit" && GameApplication.Instance.SceneManager.IsCurrentSceneReady, 3000));
        }

        /// <summary>The Visit scene's pieces VisitHandler reads: the host's chat bubble and controller, the exit button, the
        /// closet, and the selfie's parts (her avatar's spot, the host's, the capture camera and the main camera).</summary>
        static VisitHandler VisitScene()
        {
            // The root stays inactive while its parts are wired, and is switched on only once
            // every reference below is set.
            var root = new UnityEngine.GameObject("Visit");
            root.SetActive(false);
            var main = JobScenes.Part<UnityEngine.Camera>(root, "Main");
            // MainCamera is the tag Unity's Camera.main looks up.
            main.gameObject.tag = "MainCamera";
            var handler = JobScenes.Part<VisitHandler>(root, "Handler");
            handler.conv = JobScenes.Part<ConversationView>(root, "Bubble");
            handler.conv.layoutView = handler.conv.gameObject.AddComponent<ConversationLayoutView>();
            handler.conv.answersList = JobScenes.Part<AnswersListView>(handler.conv.gameObject, "Answers");
            handler.conversationController = JobScenes.Part<ConversationController>(root, "Chat");
            handler.exitButton = JobScenes.Part<SwitchSceneBtn>(root, "Exit");
            handler.exitButton.goToScene = "Home";
            handler.inventoryOpenClose = JobScenes.Part<InnerPopUpOpenClose>(root, "Closet");
            // One GameObject serves as both the closet door and its hint.
            handler.closetDoor = handler.closetHint = JobScenes.Part<UnityEngine.Transform>(root, "Door").gameObject;
            var selfie = handler.selfieController = JobScenes.Part<VisitSelfieController>(root, "Selfie");
            selfie.playerAvatar = JobScenes.Part<TabTale.CityGirl.AvatarSystem.LocalAvatarZone>(root, "Player");
            selfie.hostAvatarTransform = JobScenes.Part<UnityEngine.Transform>(root, "Host");
            selfie.captureBoth = JobScenes.Part<CaptureAvatarTexture>(root, "Capture");
            // The capture part gets its own Camera to render the snapshot.
            selfie.captureBoth.snapshotCamera = selfie.captureBoth.gameObject.AddComponent<UnityEngine.Camera>();
            // A small 8 by 8 ARGB32 texture without mipmaps serves as the selfie background.
            selfie.selfieBGTexture = new UnityEngine.Texture2D(8, 8, UnityEngine.TextureFormat.ARGB32, false);
            root.SetActive(true);
            return handler;
        }

        /// <summary>Her answers to VisitHandler's welcome and selfie lines; then the selfie clip's event (no clips here) starts the capture.</summary>
        static void TakeSelfie(VisitHandler handler)
        {
            var chat = handler.conv.answersList;
            // Waits until the welcome offers exactly one answer and her avatar has loaded, within
            // a bound of 200.
            Assert.True(GameRun.RunUntil(() => chat.ItemList.Count == 1 && handler.selfieController.playerAvatar.Avatar != null, 200));
            chat.ItemList[0].OnClick();
            // A predicate that is never true makes RunUntil simply run its full bound, giving the
            // chat time to show its next line and answers.
            GameRun.RunUntil(() => false, 20);
            chat.ItemList[0].OnClick();
            GameRun.RunUntil(() => false, 20);
            handler.selfieController.playerAvatar.GetComponentInChildren<TabTale.CityGirl.AvatarSystem.AnimationEventHandler>().SelfieTrigger();
        }

        [Fact]
        public void VisitingAPlayerBringsHerOutfitIntoTheVisitSceneAndTheGradeReachesHer()
        {
            using (var run = new GameRun())
            {
                string hostId = LogInHost(run);
                var visits = run.Get<VisitService>();

                // The phone's random visit (no id); she is the only other player in the level range. The borrowing and selfie tests visit by id.
                Visit(run, "");

                // The visit data must reflect what LogInHost synced: her id, the outfit in the
                // same order, and her name.
                Assert.Equal(hostId, visits.VisitData.PlayerId);
                Assert.Equal(HostOutfit, visits.VisitData.Outfit.items.Select(i => i.id));
                Assert.Equal("Hostess", visits.VisitData.playerState.name);
                // The scene's host spot shows her avatar, dressed by the avatar engine in her outfit's item prefabs.
                var zone = new UnityEngine.GameObject("Host").AddComponent<TabTale.CityGirl.AvatarSystem.VisitedFriendAvatarLoader>().GetComponent<TabTale.CityGirl.AvatarSystem.AvatarZone>();
                // The avatar must be both created and active in the hierarchy before its outfit is
                // checked.
                Assert.True(GameRun.RunUntil(() => zone.Avatar != null && zone.Avatar.gameObject.activeInHierarchy, 500));
                Assert.Equal(zone.transform, zone.Avatar.transform.parent);
                // Unity appends "(Clone)" to instantiated objects, so stripping it yields prefab
                // names to compare with the item ids; both sides are sorted, so order does not
                // matter.
                Assert.Equal(HostOutfit.OrderBy(i => i), zone.Avatar.Outfit.Values.Select(b => b.Item.name.Replace("(Clone)", "")).OrderBy(i => i));

                // After the selfie (its panel's Done), she grades her C through the chat's options; the result line's OK sends it.
                var handler = VisitScene();
                TakeSelfie(handler);
                Assert.True(GameRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<VisitSelfiePanel>() != null, 300));
                UnityEngine.Object.FindObjectOfType<VisitSelfiePanel>().doneButton.OnPointerClick(null);
                var chat = handler.conv.answersList;
                // Each index is a position in the answers list at that moment; the pause before
                // each click lets the next options appear.
                foreach (int answer in new[] { 0, 2, 0 })
                {
                    GameRun.RunUntil(() => false, 20);
                    chat.ItemList[answer].OnClick();
                }
                var host = run.Server.Store.Get(long.Parse(hostId));
                // Exactly one rating row must reach her shared data; the bound is 3000.
                Assert.True(GameRun.RunUntil(() => host.Shared["rating_shared"].AsArray().Count == 1, 3000));
                // Both sides are rounded to int, so the stored score must equal VisitGrades.C
                // rounded.
                Assert.Equal((int)System.Math.Round(VisitGrades.C), (int)host.Shared["rating_shared"][0]["row"]["score"]);
            }
        }

        [Fact]
        public void ABorrowedItemIsWornWithItsLenderAndExpiryExtendingCostsTheSetPriceAndAtExpiryItGoesBack()
        {
            using (var run = new GameRun())
            {
                string hostId = LogInHost(run);
                var inventory = run.Get<InventoryStateModel>();
                var outfit = run.Get<OutfitStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                var time = run.Get<ServerTimeService>();
                // Records each response's ok flag in dispatch order, for the comparison after both
                // requests.
                var answers = new System.Collections.Generic.List<bool>();
                run.Get<BorrowItemResponseSignal>().AddListener((data, ok) => answers.Add(ok));
                Visit(run, hostId);

                // Two requests to the same host, one after the other, before anything else runs.
                run.Get<BorrowItemRequestSignal>().Dispatch(new BorrowData { ownerId = hostId, itemId = "CropTop" });
                run.Get<BorrowItemRequestSignal>().Dispatch(new BorrowData { ownerId = hostId, itemId = "DenimSkirt" });

                Assert.Equal(new[] { true, false }, answers);   // one item a day from a friend (BorrowMaxItemsFromUser)
                var borrowed = inventory.GetItem("CropTop");
                Assert.Equal(hostId, borrowed.owner);
                // The loan's expiry lies about 24 hours ahead; rounding absorbs the seconds spent
                // in the test.
                Assert.Equal(24, (int)System.Math.Round(time.TimeLeft(borrowed.expiry).TotalHours));
                Assert.True(outfit.IsWearingItem("CropTop"));
                // The refused item is not added to her inventory.
                Assert.Null(inventory.GetItem("DenimSkirt"));

                var me = run.Server.Store.Get(run.Server.Store.Players.Min(p => p.Id));
                // Waits for the sync to push the loan, with its owner, into her own record on the
                // server.
                Assert.True(GameRun.RunUntil(() => me.State("inventoryState")["items"].AsArray().Any(i => (string)i["id"] == "CropTop" && (string)i["owner"] == hostId), 3000));

                // The loan runs out: the modal offers to extend it by 24 hours for 2 diamonds (visit_param_config).
                System.Func<BorrowExpiredModal> expire = () =>
                {
                    // Moving the expiry one hour into the past before dispatching the signal makes
                    // the item expired; the lambda is reused for both endings.
                    inventory.SetItemExpiry("CropTop", time.GetTimeFromNowAsString(-1, DateTimePrecision.Hour));
                    run.Get<ItemExpiredSignal>().Dispatch("CropTop");
                    Assert.True(GameRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<BorrowExpiredModal>() != null, 200));
                    return UnityEngine.Object.FindObjectOfType<BorrowExpiredModal>();
                };
                // Diamonds before extending, so the cost of the extension can be checked as a
                // difference.
                int diamonds = currency.GetState().diamonds;
                expire().extendButton.onClick.Invoke();
                Assert.Equal(diamonds - 2, currency.GetState().diamonds);
                // Extending resets the expiry to about 24 hours from now, and the item stays worn.
                Assert.Equal(24, (int)System.Math.Round(time.TimeLeft(inventory.GetItem("CropTop").expiry).TotalHours));
                Assert.True(outfit.IsWearingItem("CropTop"));

                // The second expiry is declined: the item leaves both outfit and inventory, and
                // diamonds stay where the extension left them.
                expire().okButton.onClick.Invoke();
                Assert.False(outfit.IsWearingItem("CropTop"));
                Assert.Null(inventory.GetItem("CropTop"));
                Assert.Equal(diamonds - 2, currency.GetState().diamonds);
            }
        }

        [Fact]
        public void TheSelfieAndTheVisitReachTheServerAndTheVisitRewardsAreCreditedOnce()
        {
            using (var run = new GameRun())
            {
                string hostId = LogInHost(run);
                var visits = run.Get<VisitService>();
                var shared = run.Get<VisitSharedModel>();
                var player = run.Get<PlayerStateModel>();
                Visit(run, hostId);

                // VisitHandler's chat: the welcome, then the selfie, taken, shown and uploaded.
                var handler = VisitScene();
                TakeSelfie(handler);
                var me = run.Server.Store.Get(run.Server.Store.Players.Min(p => p.Id));
                string url = null;
                // The assignment inside the predicate keeps the last URL read; if the array is
                // empty the null-conditional chain yields null and polling continues.
                Assert.True(GameRun.RunUntil(() => !string.IsNullOrEmpty(url = (string)me.Shared["visit_shared"].AsArray().FirstOrDefault()?["row"]["selfieURL"]), 3000));
                Assert.NotNull(shared.selfieTexture);

                var host = run.Server.Store.Get(long.Parse(hostId));
                // Single asserts that the host received exactly one visit row, and its id must
                // match the client's current visit.
                var row = host.Shared["visit_shared"].AsArray().Single()["row"];
                Assert.Equal(shared.currentVisitData.id, (string)row["id"]);
                // The uploaded file is looked up in the store by the last path segment of the
                // selfie URL.
                Assert.NotNull(run.Server.Store.LoadFile(url.Substring(url.LastIndexOf('/') + 1)));

                // The selfie panel's Done (twice: credited once); then the chat's "I'm done", no to the friend request, and the
                // exit button home, where pending rewards are collected.
                int xp = player.GetState().xp;
                Assert.True(GameRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<VisitSelfiePanel>() != null, 100));
                var panel = UnityEngine.Object.FindObjectOfType<VisitSelfiePanel>();
                panel.doneButton.OnPointerClick(null);
                panel.doneButton.OnPointerClick(null);
                foreach (int answer in new[] { 2, 1 })
                {
                    GameRun.RunUntil(() => false, 20);
                    handler.conv.answersList.ItemList[answer].OnClick();
                }
                // The exit button becomes active only after the chat has ended.
                Assert.True(GameRun.RunUntil(() => handler.exitButton.gameObject.activeSelf, 100));
                handler.exitButton.OnClick();
                Assert.True(GameRun.RunUntil(() => GameApplication.Instance.SceneManager.CurrentScene == "Home" && GameApplication.Instance.SceneManager.IsCurrentSceneReady, 3000));
                // A fixed pause gives Home time to collect pending rewards before they are
                // checked.
                GameRun.RunUntil(() => false, 20);
                // Ten experience for the visit, credited once despite two clicks.
                Assert.Equal(xp + 10, player.GetState().xp);
                Assert.Empty(run.Get<PendingRewardsStateModel>().GetState().items);

                // She visits back with the same selfie: after the sync it is a pending visit in the visit log; its
                // Next credits the visited reward once (collected as the HUD does) and the visit is shown no more.
                var back = new JsonObject { ["id"] = "0", ["hostId"] = me.Id.ToString(), ["guestId"] = hostId, ["guestName"] = "Hostess", ["grade"] = VisitGrades.A, ["visitDate"] = GameServer.Stamps.Format(System.DateTime.UtcNow), ["selfieURL"] = url, ["isDisplayed"] = false };
                // Posted with the host's token, so the server records this visit as coming from
                // her, with the client's player as host and grade A.
                using (var http = new HttpClient())
                {
                    var upload = new HttpRequestMessage(HttpMethod.Post, run.Server.BaseUrl + "visits") { Content = new StringContent(back.ToJsonString()) };
                    upload.Headers.Add("token", host.Token);
                    Assert.True(http.SendAsync(upload).Result.IsSuccessStatusCode);
                }
                // Forces a sync right away so the client pulls the new visit.
                run.Get<ModelSyncService>().ForceImmediateSync();
                Assert.True(GameRun.RunUntil(() => shared.GetPendingVisitsCount() == 1, 3000));
                int followers = player.GetState().followers;
                run.Get<OpenVisitsLogSignal>().Dispatch();
                // The null-conditional covers frames where the panel does not exist yet; the check
                // waits until Next can be pressed.
                Assert.True(GameRun.RunUntil(() => UnityEngine.Object.FindObjectOfType<VisitSelfiePanel>()?.nextButton.interactable == true, 3000));
                var log = UnityEngine.Object.FindObjectOfType<VisitSelfiePanel>();
                Assert.True(log.selfieVisit.gameObject.activeSelf);
                // Next is clicked twice, and the pending rewards are collected twice below;
                // followers must still rise by only one.
                log.nextButton.OnPointerClick(null);
                log.nextButton.OnPointerClick(null);
                // ToList takes a copy, so both dispatches pass the same items even if the state's
                // list changes after the first.
                var pending = run.Get<PendingRewardsStateModel>().GetState().items.ToList();
                run.Get<CollectPendingRewardsSignal>().Dispatch(pending);
                run.Get<CollectPendingRewardsSignal>().Dispatch(pending);
                GameRun.RunUntil(() => false, 20);
                Assert.Equal(followers + 1, player.GetState().followers);
                // Once shown, the visit no longer counts as pending.
                Assert.Equal(0, shared.GetPendingVisitsCount());
            }
        }

        [Fact]
        public void AVisitToNobodyOrUndressedLeavesThePlayerHomeWithADialog()
        {
            using (var run = new GameRun())
            {
                var scenes = GameApplication.Instance.SceneManager;
                var modals = run.Get<IModalityManager>();
                string hostId = LogInHost(run);
                // Two failing visits: one to an id that has no player, one while undressed; each
                // must end in the general dialog with the player still at Home.
                foreach (var step in new System.Action[] { () => run.Get<VisitSignal>().Dispatch("999"), () => { run.Get<OutfitStateModel>().Undress(); run.Get<VisitSignal>().Dispatch(hostId); } })
                {
                    // Reset at the end of each step keeps the next step starting with no modal
                    // open.
                    Assert.False(modals.IsOpen);
                    step();
                    Assert.True(GameRun.RunUntil(() => modals.GetById("GeneralDialog") != null, 3000));
                    // The extra pause gives any scene switch time to start, so staying at Home is
                    // really checked.
                    GameRun.RunUntil(() => false, 40);
                    Assert.Equal("Home", scenes.CurrentScene);
                    // No blocking loading dialog is left behind after the failure.
                    Assert.Null(BlockingLoadingDialogView.Instance);
                    modals.Reset();
                }
            }
        }
    }
}
