/*
 * Drives the game started into Home through purchases, rewarded videos, reminder notifications, a
 * micro event offer, ad locations and analytics events. Each test checks client models, recorded
 * analytics and, where it matters, the server copy after a forced sync. Each test wraps a GameRun,
 * reads models and signals through run.Get and steps the engine with GameRun.RunUntil. The
 * analytics recorder, the ad counters and the notification manager are process-wide. The
 * constructor therefore clears analytics, tests take counter baselines, and the Engine collection
 * keeps them from running in parallel with each other.
 */
using System.Collections.Generic;
using System.Linq;
using DeltaDNA;
using TabTale;
using TabTale.CityGirl;
using TabTale.Plugins.PSDK;
using TabTale.SceneManager;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.JobScenes;

namespace Game.Tests
{
    /// <summary>
    /// Purchase, ad, notification and analytics jobs run from the start into Home.
    /// </summary>
    [Collection("Engine")]
    public class ServiceJobTests : System.IDisposable
    {
        /// <summary>
        /// Tests assert with Single on recorded events, so the list is emptied before each test's
        /// run starts.
        /// </summary>
        public ServiceJobTests()
        {
            // The analytics stand-in keeps the events of earlier runs in this process.
            Singleton<DDNA>.Instance.Recorded.Clear();
        }

        /// <summary>
        /// The context's static firstContext outlives the run, so it is cleared after each test.
        /// </summary>
        public void Dispose()
        {
            strange.extensions.context.impl.Context.firstContext = null;
        }

        /// <summary>
        /// Filters the process-wide analytics recordings by event name; callers clear the recorder
        /// just before the action they check, so Single counts only that action.
        /// </summary>
        static List<GameEvent> Events(string name)
        {
            return Singleton<DDNA>.Instance.Recorded.Where(e => e.Name == name).ToList();
        }

        [Fact]
        public void AnUnpaidPurchaseCreditsNothingAndAPaidOneStillNeedsItsReceiptVerified()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                // Read before any purchase, so the final check can show that the unverified
                // purchase credited nothing.
                int diamonds = currency.GetQuantity(RewardType.Diamonds);
                var results = new List<PurchaseIAPResult>();
                // Every purchase outcome is collected; the declined attempt and the paid one each
                // add one result.
                run.Get<PurchaseIAPSignal>().AddListener(results.Add);
                // Cleared again after the run's start-up, so the final check sees only what the
                // purchases recorded.
                Singleton<DDNA>.Instance.Recorded.Clear();

                // +Diamonds opens the store on its in-app tab; the pack's buy button asks billing, which declines.
                var modals = run.Get<IModalityManager>();
                Hud().OnDiamondBarClicked();
                var pack = StoreItem(modals, "Diamonds", "com.example.citygirl.pack1");
                Assert.Equal("50", pack.uiProductVarNone.text);
                pack.GetComponentInChildren<Button>().OnPointerClick(null);
                // RunUntil with a condition that never holds just steps the engine the given
                // number of times, here 25, long enough for billing's decline to arrive.
                GameRun.RunUntil(() => false, 25);
                Assert.Equal(PurchaseIAPResultCode.Failed, results.Single().result);
                Assert.Equal(BillerErrors.PAYMENT_DECLINED, results.Single().error);
                // A failed purchase is expected to open the general dialog titled Purchase failed,
                // while the pack stays visible for another try.
                Assert.Equal("Purchase failed", ((AppModalHandle)modals.GetById("GeneralDialog")).View.GetComponent<GeneralDialogView>().title.text);
                Assert.True(pack.gameObject.activeInHierarchy);

                // The store pays: the receipt goes to the receipt validation server, which doesn't verify it here.
                UnityPurchasing.DeliverPaidPurchaseForTest("com.example.citygirl.pack1", "receipt-1", "transaction-1");
                // RunUntil returns whether the condition came true, so asserting it fails the test
                // if the second result never arrives within its step limit.
                Assert.True(GameRun.RunUntil(() => results.Count == 2));
                Assert.Equal(BillerErrors.REMOTE_VALIDATION_FAILED, results[1].error);
                // An unverified receipt must leave diamonds unchanged, not mark the player as
                // paying and record no transaction event.
                Assert.Equal(diamonds, currency.GetQuantity(RewardType.Diamonds));
                Assert.False(run.Get<PlayerStateModel>().IsPayingUser());
                Assert.Empty(Events("transaction"));
            }
        }

        /// <summary>
        /// Waits up to 60 engine steps for the modal with this id to open, then returns its
        /// rewarded-video panel view.
        /// </summary>
        static RewardedVideoPanelView Panel(IModalityManager modals, string id)
        {
            Assert.True(GameRun.RunUntil(() => modals.GetById(id) != null, 60));
            return ((AppModalHandle)modals.GetById(id)).View.GetComponent<RewardedVideoPanelView>();
        }

        /// <summary>PhotoShootJob at the given stage, in its scene, with the job's screen up.</summary>
        static WorkControllerView EnterJob(GameRun run, string stage)
        {
            var jobs = run.Get<JobStateModel>();
            var scenes = run.Get<ISceneManager>();
            // Activates and enters PhotoShootJob so currentJob refers to it, then sets the stage
            // on that job.
            jobs.AddJobToActiveJobs("PhotoShootJob");
            jobs.EnterJob("PhotoShootJob");
            jobs.SetStage(stage);
            if (stage == "Working")
            {
                // Started earlier; its time ran out while the player was away.
                jobs.StartJob();
                var clock = run.Get<ServerTimeService>();
                // The timeout is stored as a server-time string, and a minute in the past makes
                // the job already expired when its scene opens: a local time of 10:00 gives a 9:59
                // timeout.
                jobs.currentJob.timeout = clock.ToServerString(clock.GetLocalTime().AddMinutes(-1));
            }
            scenes.SwitchScene("PhotoStudio");
            // Both the scene name and its readiness must hold before the work scene is set up from
            // the job's config.
            Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "PhotoStudio" && scenes.IsCurrentSceneReady, 400));
            WorkScene(jobs.currentJob.GetConfig());
            // Callers destroy this view's parent to clear the job screen before entering the next
            // job.
            return Object.FindObjectOfType<WorkControllerView>();
        }

        [Fact]
        public void AWatchedVideoGivesTheJobBonusPointsOnceThenALongerJob()
        {
            using (var run = new GameRun())
            {
                var jobs = run.Get<JobStateModel>();
                var modals = run.Get<IModalityManager>();
                // RewardedAdsShown is a process-wide counter, so the test compares against this
                // baseline, not zero.
                int ads = PSDKMgr.Instance.RewardedAdsShown;
                var work = EnterJob(run, "StyleMeterDone");
                // Taken before watching: the single start bonus reward's value is what the job's
                // progress must equal afterwards.
                int bonus = jobs.GetStartJobBonusReward().Single().value;

                // The start bonus offer opens; the player watches.
                Singleton<DDNA>.Instance.Recorded.Clear();
                // At the StyleMeterDone stage the job bonus panel is expected to open. Watching
                // moves the job to Working with the bonus as its progress and records one rvWatch
                // event of type jobStartBonus.
                Panel(modals, "Ad/RewardedVideoJobPanel").OnWatchClick();
                GameRun.RunUntil(() => false, 30);
                Assert.Equal(ads + 1, PSDKMgr.Instance.RewardedAdsShown);
                Assert.Contains("\"rvType\":\"jobStartBonus\"", Events("rvWatch").Single().ToString());
                Assert.Equal("Working", jobs.currentJob.stage);
                Assert.Equal(bonus, jobs.currentJob.progress);

                // The bonus filled the bar (1 point here). The job is done; the next one runs out of time.
                Object.Destroy(work.transform.parent.gameObject);
                // The first job's screen is destroyed and the job ended, so EnterJob can set up
                // the timed-out second job fresh.
                jobs.EndJob();
                EnterJob(run, "Working");
                Panel(modals, "Ad/RewardedVideoPanel").OnWatchClick();
                var pending = run.Get<PendingRewardsStateModel>();
                // Waits until the watched video leaves a pending reward, the extra job time.
                GameRun.RunUntil(() => pending.GetState().items.Count > 0, 30);
                // The extra time flies to the timer, which collects it (twice here: credited once).
                var time = pending.GetState().items.ToList();
                // Dispatching the same list twice must credit the time once: the timeout ends 14
                // to 15 minutes ahead, and a second credit would push it well past that range.
                run.Get<CollectPendingRewardsSignal>().Dispatch(time);
                run.Get<CollectPendingRewardsSignal>().Dispatch(time);
                Assert.Equal(ads + 2, PSDKMgr.Instance.RewardedAdsShown);
                Assert.True(jobs.currentJob.extended);
                Assert.InRange(run.Get<ServerTimeService>().TimeLeft(jobs.currentJob.timeout).TotalMinutes, 14, 15);
                Assert.Equal(0, jobs.currentJob.progress);

                // A forced sync pushes the models to the server. The check reads back the first
                // active job's extended flag and its timeout string, which must equal the client's
                // exactly.
                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => server.State("jobState") != null && (bool)server.State("jobState")["activeJobs"][0]["extended"]
                    && (string)server.State("jobState")["activeJobs"][0]["timeout"] == jobs.currentJob.timeout, 400));
            }
        }

        [Fact]
        public void ADeclinedVideoGivesNothingAndTheJobGoesOnWithoutIt()
        {
            using (var run = new GameRun())
            {
                var jobs = run.Get<JobStateModel>();
                var modals = run.Get<IModalityManager>();
                int ads = PSDKMgr.Instance.RewardedAdsShown;
                var work = EnterJob(run, "StyleMeterDone");

                // The back button refuses the bonus; the job still moves to Working, but with no
                // progress.
                Panel(modals, "Ad/RewardedVideoJobPanel").HandleBackButtonPress();
                GameRun.RunUntil(() => false, 30);
                Assert.Equal("Working", jobs.currentJob.stage);
                Assert.Equal(0, jobs.currentJob.progress);

                Object.Destroy(work.transform.parent.gameObject);
                jobs.EndJob();
                EnterJob(run, "Working");
                Panel(modals, "Ad/RewardedVideoPanel").HandleBackButtonPress();
                GameRun.RunUntil(() => false, 30);
                // The time's-up chat offers the extra time for diamonds instead.
                var extend = run.Get<ConversationConfigModel>().GetConfig("JobExtendFailed").lines.Last().buttons.Last();
                Assert.Equal("extend", extend.result);
                Assert.Equal(jobs.currentJob.GetConfig().extentionPrice, extend.cost.value);
                Assert.False(jobs.currentJob.extended);
                // A refused video leaves no pending reward and adds no ad to the counter.
                Assert.Empty(run.Get<PendingRewardsStateModel>().GetState().items);
                Assert.Equal(ads, PSDKMgr.Instance.RewardedAdsShown);
            }
        }

        [Fact]
        public void PausingSchedulesTheComputedRemindersAndStartingOrResumingCancelsThem()
        {
            // Holds the manager's own list, so each later check sees what is scheduled at that
            // moment.
            var scheduled = UTNotifications.Manager.Instance.Scheduled;
            // Scheduled before the run starts; the start is expected to cancel it, as the empty
            // list right after shows.
            UTNotifications.Manager.Instance.ScheduleNotification(System.DateTime.Now.AddHours(1), "City Girl", "left from the last run", 99, "energy");
            using (var run = new GameRun())
            {
                Assert.Empty(scheduled);
                var player = run.Get<PlayerStateModel>();
                var jobs = run.Get<JobStateModel>();
                // Spending energy, starting a job and borrowing an item each give the pause a
                // reminder to compute.
                player.UseEnergy(3);
                jobs.AddJobToActiveJobs("PhotoShootJob");
                jobs.EnterJob("PhotoShootJob");
                jobs.StartJob();
                string item = run.Get<OutfitItemConfigModel>().GetAllConfigs().First().id;
                run.Get<InventoryStateModel>().BorrowItem(item, "friend-1", 5, 0, 2);
                // A delayed mission task asks, once a session, to allow notifications; the player says yes.
                CityGirlNotificationService.IsShowModalThisSession = false;
                var delayed = new TaskData { status = "Delayed" };
                delayed.SetMissionId("Mission3");
                delayed.SetConfig(run.Get<MissionConfigModel>().GetConfig("Mission3").tasks.Single());
                // Dispatching the activated task opens the notifications modal, and OK enables
                // notifications; while they are disabled, scheduling adds nothing.
                run.Get<MissionTaskActivatedSignal>().Dispatch(delayed);
                ((AppModalHandle)run.Get<IModalityManager>().GetById("Notifications/NotificationsModal")).View.GetComponent<NotificationsModal>().OnOkClick();

                EngineLoop.SendApplicationPause(true);
                // Pausing is expected to schedule four reminders in a fixed order: full energy,
                // come back, job ending, borrowed item. Triggers are checked with tolerances
                // because they are computed from the clock during the run.
                Assert.Equal(4, scheduled.Count);
                Assert.Equal("Your energy is full!", scheduled[0].Text);
                Assert.Equal(player.GetFullEnergyDate(), scheduled[0].TriggerDateTime, System.TimeSpan.FromSeconds(2));
                // The come-back reminder, 24 hours on.
                Assert.Equal(System.DateTime.Now.AddHours(24), scheduled[1].TriggerDateTime, System.TimeSpan.FromMinutes(1));
                Assert.Equal("Your job is about to end!", scheduled[2].Text);
                Assert.Equal(System.DateTime.Now.AddMinutes(30), scheduled[2].TriggerDateTime, System.TimeSpan.FromMinutes(1));
                // The borrowed item's reminder: 30 minutes before its expiry (2 hours from now, to the hour).
                Assert.Equal("A borrowed item went back to its owner.", scheduled[3].Text);
                Assert.InRange(scheduled[3].TriggerDateTime, System.DateTime.Now.AddMinutes(29), System.DateTime.Now.AddMinutes(91));

                // Resuming cancels every scheduled reminder.
                EngineLoop.SendApplicationPause(false);
                Assert.Empty(scheduled);
            }
        }

        [Fact]
        public void AMicroEventOfferIsPaidOnceCreditedAndHidden()
        {
            using (var run = new GameRun())
            {
                var player = run.Get<PlayerStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                // SpilledCoffee is the offer under test; its cost is taken from energy and its
                // reward is expected to be 50 cash.
                var offer = run.Get<MicroEventConfigDataModel>().GetAllConfigs().First(e => e.id == "SpilledCoffee");
                int energy = player.GetState().energy, cash = currency.GetQuantity(RewardType.Cash);
                Singleton<DDNA>.Instance.Recorded.Clear();

                var go = new GameObject("MicroEvent");
                // Built inactive and wired by hand, then activated, so the components' Awake and
                // OnEnable run with their references already set.
                go.SetActive(false);
                var view = go.AddComponent<MicroEventView>();
                view.titleTxt = go.AddComponent<Text>();
                view.bodyTxt = new GameObject("body").AddComponent<Text>();
                view.actionButton = new GameObject("button").AddComponent<CostActionButtonView>();
                view.actionButton.transform.SetParent(go.transform, false);
                view.layout = go.AddComponent<MicroEventLayout>();
                view.layout.open = new GameObject("open");
                view.layout.open.AddComponent<LayoutElement>();
                view.layout.closed = new GameObject("closed");
                go.SetActive(true);
                view.SetData(offer);
                view.Show();

                // Two clicks must charge once: energy drops by the cost a single time and exactly
                // one transaction event is recorded.
                view.actionButton.OnClick();
                view.actionButton.OnClick();
                var rewards = run.Get<PendingRewardsStateModel>().GetState().items.ToList();
                // The cash waits as a pending reward until this collect dispatch adds it.
                run.Get<CollectPendingRewardsSignal>().Dispatch(rewards);
                GameRun.RunUntil(() => false, 5);

                Assert.Equal(energy - offer.cost.value, player.GetState().energy);
                Assert.Equal(cash + 50, currency.GetQuantity(RewardType.Cash));
                // Paying also hides the offer's game object.
                Assert.False(go.activeSelf);
                var transaction = Events("transaction").Single();
                Assert.Contains("\"transactionName\":\"MicroEvent\"", transaction.ToString());

                // After the forced sync, the server copy must show both the cash gain and the
                // energy spent.
                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => server.State("currencyState") != null && (int)server.State("currencyState")["cash"] == cash + 50
                    && (int)server.State("playerState")["energy"] == energy - offer.cost.value, 400));
            }
        }

        [Fact]
        public void MoreAppsShowsOnceItsLocationIsLoadedAndATapShowsIt()
        {
            using (var run = new GameRun())
            {
                var shown = PSDKMgr.Instance.ShownLocations;
                // The ad manager's list of shown locations is process-wide, so it is cleared
                // first.
                shown.Clear();
                var button = new GameObject("MoreApps").AddComponent<MoreAppsButton>();
                GameRun.RunUntil(() => false, 2);
                // A couple of steps let the button see its location loaded and stay active.
                Assert.True(button.gameObject.activeSelf);

                button.OnClick();
                // Adding ShowLocation is expected to show sceneTransitions after the tapped
                // moreApps; the list keeps show order, and only this second location records an
                // interstitial event.
                new GameObject("transition").AddComponent<ShowLocation>();
                GameRun.RunUntil(() => shown.Count == 2, 100);
                Assert.Equal(new[] { "moreApps", "sceneTransitions" }, shown);
                Assert.Contains("\"location\":\"sceneTransitions\"", Events("interstitial").Single().ToString());
            }
        }

        [Fact]
        public void Analytics_EachActionSendsItsEventOnceWithItsParameters()
        {
            using (var run = new GameRun())
            {
                // Start-up alone is expected to record one gameLoaded and one sceneEntered for
                // Home; clearing afterwards isolates the three actions below.
                Assert.Single(Events("gameLoaded"));
                Assert.Contains("\"sceneName\":\"Home\"", Events("sceneEntered").Single().ToString());
                Singleton<DDNA>.Instance.Recorded.Clear();

                run.Get<OpenStoreSignal>().Dispatch(new OpenStoreData("Diamonds", "OutfitItem", "dress_1", "Dress"));
                run.Get<OptionSoundToggleSignal>().Dispatch(SoundToggle.Types.Sfx, true);
                var player = run.Get<PlayerStateModel>();
                // XP needed is the level's xpToNext minus current xp, e.g. 100 - 40 = 60, so the
                // reward is exactly enough for one level-up.
                int need = run.Get<LevelConfigModel>().GetLevelConfig(player.GetState().level).xpToNext - player.GetState().xp;
                run.Get<CollectRewardsSignal>().Dispatch(new List<RewardItemData> { new RewardItemData { type = RewardType.XP, value = need } });
                GameRun.RunUntil(() => false, 5);

                Assert.Contains("\"shopType\":\"Diamonds\",\"shopName\":\"Diamonds\",\"shopID\":\"Diamonds\",\"itemID\":\"dress_1\",\"shopSourceItem\":\"Dress\",\"shopSourceType\":\"OutfitItem\",\"sceneLocation\":\"Home\"", Events("shopEntered").Single().ToString());
                // A Sfx toggle dispatched with true is expected to record action False.
                Assert.Contains("\"option\":\"Sfx\",\"action\":\"False\"", Events("options").Single().ToString());
                // The level is read after the reward, so the expected name is the new level's.
                Assert.Contains("\"levelUpName\":\"level" + player.GetState().level + "\"", Events("levelUp").Single().ToString());
            }
        }
    }
}
