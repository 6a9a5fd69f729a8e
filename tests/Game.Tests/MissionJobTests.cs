/*
 * Drives the game through whole missions, a meetup, the phone and the options toggles, checking
 * the state models and, in several tests, what the sync service leaves on the run's server. Each
 * test opens a GameRun, reaches state through run.Get, dispatches signals in place of player
 * actions and advances frames with GameRun.RunUntil. TriggerFirstMission, AcceptFirstMission and
 * WorkJob chain into the usual path: tutorial marked finished, mission triggered, call answered,
 * job worked. TaskRow and MeetupScene build just the UI pieces a test clicks, as JobScenes does
 * for the job scenes. Dispose clears a static context so the next test starts without it.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Missions, meetups, the phone and sound, each from the game started into Home.
    /// </summary>
    [Collection("Engine")]
    public class MissionJobTests : System.IDisposable
    {
        public void Dispose()
        {
            // firstContext is static, so without this reset it would still point at this run's
            // context when the next test in the Engine collection starts.
            strange.extensions.context.impl.Context.firstContext = null;
        }

        /// <summary>The player has finished the first tutorial; a trigger puts the first mission on call.</summary>
        private static MissionStateModel TriggerFirstMission(GameRun run)
        {
            // The tutorial is marked finished before the trigger fires, the same order every
            // mission test here uses.
            run.Get<TutorialStateModel>().GetState().finishedTutorials.Add("FTUE");
            run.Get<TriggerMissionSignal>().Dispatch("SessionStart");
            return run.Get<MissionStateModel>();
        }

        /// <summary>The first mission triggered and its call answered.</summary>
        private static MissionData AcceptFirstMission(GameRun run)
        {
            var missions = TriggerFirstMission(run);
            // The call is answered by dispatching its done signal with the yes answer, without
            // clicking through the phone UI as the first test does.
            run.Get<PhoneCallDoneSignal>().Dispatch(new PhoneCallDoneData { conversationId = "Mission1_Start", answer = "yes" });
            return missions.GetMissionById("Mission1");
        }

        /// <summary>The mission's job from its start to its end, with the given job points collected on the way.</summary>
        private static void WorkJob(GameRun run, string jobId, int jobPoints)
        {
            var jobs = run.Get<JobStateModel>();
            // The order is enter, start, points, end: the points are credited while the job runs,
            // tagged with the job's id in extraInfo.
            jobs.EnterJob(jobId);
            jobs.StartJob();
            run.Get<CollectRewardsSignal>().Dispatch(new List<RewardItemData> { new RewardItemData { type = RewardType.JobPoints, value = jobPoints, extraInfo = jobId } });
            jobs.EndJob();
        }

        [Fact]
        public void ATriggeredMissionWaitsOnCallAndAcceptingTheCallMakesItActiveWithItsFirstTasks()
        {
            using (var run = new GameRun())
            {
                var missions = TriggerFirstMission(run);
                // Triggered but not yet answered, the mission waits in stage OnCall.
                Assert.Equal("OnCall", missions.GetMissionById("Mission1").stage);
                MissionData notified = null;
                run.Get<MissionNotificationSignal>().AddListener(m => notified = m);

                // Mission1's call does not ring in Home; the next scene's start shows it on the phone.
                run.Get<TabTale.SceneManager.ISceneManager>().SwitchScene("Map");
                // Up to 400 frames for the Map scene to start and the notification to arrive.
                Assert.True(GameRun.RunUntil(() => notified != null, 400));
                // The notified mission is handed to the open signal, which puts up the PhoneCall
                // modal read below.
                run.Get<OpenPhoneCallSignal>().Dispatch(notified);
                var call = (AppModalHandle)run.Get<IModalityManager>().GetById("PhoneCall/PhoneCall");
                // The call offers exactly one answer; Single fails the test on none or more.
                call.View.GetComponent<PhoneCallView>().answersList.ItemList.Single().OnClick();

                var mission = missions.GetMissionById("Mission1");
                Assert.Equal("Active", mission.stage);
                // Tasks are sorted by index before comparing: the first has started, the second
                // waits.
                Assert.Equal(new[] { "InProgress", "NotStarted" }, mission.tasks.OrderBy(t => t.index).Select(t => t.status));
                Assert.NotNull(run.Get<JobStateModel>().GetJobById("TutorialJob"));
                // The call modal closes by itself after the answer, within 100 frames.
                Assert.True(GameRun.RunUntil(() => run.Get<IModalityManager>().GetById("PhoneCall/PhoneCall") == null, 100));

                // The models are pushed at once; the null-conditional chain below tolerates frames
                // where missionState or its list has not arrived yet.
                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => (string)server.State("missionState")?["activeMissions"]?.AsArray().FirstOrDefault()?["stage"] == "Active", 400));
            }
        }

        [Fact]
        public void TheTasksAdvanceWithThePlayersActionsAndEndingTheMissionCreditsItsRewardAndRemovesIt()
        {
            using (var run = new GameRun())
            {
                var mission = AcceptFirstMission(run);
                var currency = run.Get<CurrencyStateModel>();
                var scenes = run.Get<TabTale.SceneManager.ISceneManager>();

                WorkJob(run, "TutorialJob", run.Get<JobStateModel>().GetJobProgressSize()); // the full bar
                // The job task has succeeded and the second task is now running.
                Assert.Equal(new[] { "Success", "InProgress" }, mission.tasks.OrderBy(t => t.index).Select(t => t.status));

                // The second task: anything bought at Street Fashion.
                scenes.SwitchScene("URURBAN_f1");
                // The purchase is dispatched only once the shop scene is current and ready.
                Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "URURBAN_f1" && scenes.IsCurrentSceneReady, 400));
                run.Get<OutfitItemBuySignal>().Dispatch("CanvasShoes");
                // The mission's last task succeeds, so the mission does too.
                Assert.Equal("Success", mission.stage);

                // Cash is read before ending the mission so the reward shows as a difference.
                int cash = currency.GetQuantity(RewardType.Cash);
                run.Get<EndMissionRequestSignal>().Dispatch("Mission1", Vector3.zero);
                // Every pending item, the mission's reward included, is collected.
                run.Get<CollectPendingRewardsSignal>().Dispatch(run.Get<PendingRewardsStateModel>().GetState().items.ToList());
                // A condition that is never true just runs five frames.
                GameRun.RunUntil(() => false, 5);

                // The mission's reward is 200 cash.
                Assert.Equal(cash + 200, currency.GetQuantity(RewardType.Cash));
                Assert.Null(run.Get<MissionStateModel>().GetMissionById("Mission1"));
                // Mission2 is queued next once Mission1 is gone.
                Assert.Equal(new[] { "Mission2" }, run.Get<MissionStateModel>().GetState().pendingMissionIds);

                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                // The server must show no active missions and the same cash total.
                Assert.True(GameRun.RunUntil(() => server.State("missionState") != null && server.State("missionState")["activeMissions"].AsArray().Count == 0
                    && (int)server.State("currencyState")["cash"] == cash + 200, 400));
            }
        }

        [Fact]
        public void AMissionFailedByItsJobCostsItsPermilOfFollowersAndCreditsNoReward()
        {
            using (var run = new GameRun())
            {
                var mission = AcceptFirstMission(run);
                var player = run.Get<PlayerStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                // Followers are granted first so the loss is not zero: 20 permil of 500 is 10.
                run.Get<CollectRewardsSignal>().Dispatch(new List<RewardItemData> { new RewardItemData { type = RewardType.Followers, value = 500 } });
                int followers = player.GetState().followers, cash = currency.GetQuantity(RewardType.Cash);

                // No job points: no stars, the job task fails and the mission with it.
                WorkJob(run, "TutorialJob", 0);
                Assert.Equal("Failed", mission.stage);
                // The job task fails and the untouched second task is canceled.
                Assert.Equal(new[] { "Failed", "Canceled" }, mission.tasks.OrderBy(t => t.index).Select(t => t.status));

                run.Get<EndMissionRequestSignal>().Dispatch("Mission1", Vector3.zero);
                GameRun.RunUntil(() => false, 5);

                // The loss uses integer division on the count read before the job: with 500
                // followers, 500 - 500 * 20 / 1000 = 490; under 50 followers the loss rounds to 0.
                Assert.Equal(followers - followers * 20 / 1000, player.GetState().followers);
                Assert.Equal(cash, currency.GetQuantity(RewardType.Cash));
                // A failed mission leaves no pending rewards.
                Assert.Empty(run.Get<PendingRewardsStateModel>().GetState().items);
                Assert.Null(run.Get<MissionStateModel>().GetMissionById("Mission1"));
            }
        }

        /// <summary>A task's row in the missions side panel, as the panel's list makes it.</summary>
        private static SideMissionTaskView TaskRow(TaskData task)
        {
            var go = new GameObject("Task");
            // Built inactive so the row's components wake only after every field below is set.
            go.SetActive(false);
            var row = go.AddComponent<SideMissionTaskView>();
            row.uiTitle = go.AddComponent<Text>();
            // The check boxes, button panel and timer are separate root objects, not children of
            // the row.
            row.uiSuccessCheckBox = new GameObject("Success").AddComponent<Toggle>();
            row.uiFailedCheckBox = new GameObject("Failed").AddComponent<Toggle>();
            row.uiButtonPanel = new GameObject("Button");
            row.buttonText = row.uiButtonPanel.AddComponent<Text>();
            row.buttonCostBox = row.uiButtonPanel.AddComponent<CostBoxView>();
            row.buttonCostBox.amountTxt = new GameObject("Amount").AddComponent<Text>();
            row.uiTimer = new GameObject("Timer").AddComponent<CountDownView>();
            go.SetActive(true);
            // SetData comes after activation and binds the row to the live task, so pressing its
            // button changes that same task's status.
            row.SetData(task);
            return row;
        }

        [Fact]
        public void SkippingATasksDelayChargesTheComputedCostAndTheTaskIsAvailableAtOnceWithTooLittleMoneyNothing()
        {
            using (var run = new GameRun())
            {
                var missions = run.Get<MissionStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                // A player past Mission2: Mission3 waits in the queue and starts with no call; its task waits 30 minutes.
                run.Get<TutorialStateModel>().GetState().finishedTutorials.Add("FTUE");
                missions.GetState().pendingMissionIds.Add("Mission3");
                run.Get<TriggerMissionSignal>().Dispatch("SessionStart");
                var task = missions.GetMissionById("Mission3").tasks.Single();
                Assert.Equal("Delayed", task.status);
                // The cost is computed from the task's availability timeout.
                int cost = missions.CalculateDelaySkipCost(task.availabilityTimeout);
                Assert.Equal(6, cost); // ceil(1.0 * 30 ^ 0.5)
                var row = TaskRow(task);

                // Leaves exactly cost - 1 diamonds whatever the balance: with 20, for example, 15
                // are removed and 5 remain.
                currency.DecreaseDiamonds(currency.GetQuantity(RewardType.Diamonds) - (cost - 1));
                // One diamond short: the press changes neither diamonds nor status.
                row.OnButtonPressed();
                Assert.Equal(cost - 1, currency.GetQuantity(RewardType.Diamonds));
                Assert.Equal("Delayed", task.status);

                // With exactly the cost, the press spends every diamond and the task starts at
                // once.
                currency.IncreaseDiamonds(1);
                row.OnButtonPressed();
                Assert.Equal(0, currency.GetQuantity(RewardType.Diamonds));
                Assert.Equal("InProgress", task.status);

                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                // The server must show both the started task and zero diamonds.
                Assert.True(GameRun.RunUntil(() => (string)server.State("missionState")?["activeMissions"]?.AsArray().FirstOrDefault()?["tasks"][0]["status"] == "InProgress"
                    && (int)server.State("currencyState")["diamonds"] == 0, 400));
            }
        }

        [Fact]
        public void AQuantityTaskSucceedsOnlyOnceItsCountOfPurchasesIsReached()
        {
            using (var run = new GameRun())
            {
                var missions = run.Get<MissionStateModel>();
                run.Get<TutorialStateModel>().GetState().finishedTutorials.Add("FTUE");
                missions.GetState().pendingMissionIds.Add("Mission3");
                run.Get<TriggerMissionSignal>().Dispatch("SessionStart");
                var task = missions.GetMissionById("Mission3").tasks.Single();
                missions.AvailabilityTimerEnded(task); // the row's timer runs out

                // The first purchase counts once toward the task without finishing it.
                run.Get<OutfitItemBuySignal>().Dispatch("CanvasShoes");
                Assert.Equal("InProgress", task.status);
                Assert.Equal(1, task.progress);
                // A second item completes the count; the mission's only task succeeds, and the
                // mission with it.
                run.Get<OutfitItemBuySignal>().Dispatch("RippedJeans");
                Assert.Equal("Success", task.status);
                Assert.Equal("Success", missions.GetMissionById("Mission3").stage);
            }
        }

        /// <summary>The meetup building's scene: the controller switch with the meetup controller, its chat and the NPC's bubble.</summary>
        private static ConversationView MeetupScene(string npcId)
        {
            var root = new GameObject("Scene");
            root.SetActive(false);
            var meetupGo = new GameObject("Meetup");
            meetupGo.transform.SetParent(root.transform);
            // meetupGo stays inactive even after the root wakes, so its chat and controller do not
            // start with the root.
            meetupGo.SetActive(false);
            ConversationController chat;
            // Bubble and controller share meetupGo here, unlike the job scenes.
            var bubble = JobScenes.Chat(meetupGo, meetupGo, npcId, out chat);
            var meetup = meetupGo.AddComponent<MeetupControllerView>();
            meetup.conversationController = chat;
            meetup.avatrsHolder = new GameObject("Avatars");
            // The switch maps the Meetup controller id to meetupGo; it is added while the root is
            // inactive, so it wakes with the root.
            root.AddComponent<SceneControllerSwitch>().controllersMap = new List<ControllerById> { new ControllerById { id = ControllerById.ControllerIds.Meetup, controllerGo = meetupGo } };
            root.SetActive(true);
            return bubble;
        }

        [Fact]
        public void AMeetupsPaidAnswerCostsOnceItsRewardIsCreditedAndItsMissionTaskSucceeds()
        {
            using (var run = new GameRun())
            {
                var missions = run.Get<MissionStateModel>();
                var player = run.Get<PlayerStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                var scenes = run.Get<TabTale.SceneManager.ISceneManager>();
                // A player past Mission1: Mission2 is next in the queue; it is triggered on the map, where its call is answered.
                run.Get<TutorialStateModel>().GetState().finishedTutorials.Add("FTUE");
                // Mission2 is queued before the Map switch; the loop waits until the mission
                // exists and the map is ready.
                missions.GetState().pendingMissionIds.Add("Mission2");
                scenes.SwitchScene("Map");
                Assert.True(GameRun.RunUntil(() => missions.GetMissionById("Mission2") != null && scenes.IsCurrentSceneReady, 400));
                run.Get<PhoneCallDoneSignal>().Dispatch(new PhoneCallDoneData { conversationId = "Mission2_Start", answer = "yes" });
                var mission = missions.GetMissionById("Mission2");
                Assert.Equal("InProgress", mission.tasks.Single(t => t.index == 0).status);

                // The map's Photo Studio button opens the meetup there.
                var go = new GameObject("PhotoStudioButton");
                // The button is configured while inactive, so its target scene is set before it
                // wakes.
                go.SetActive(false);
                go.AddComponent<SwitchSceneBtn>().goToScene = "PhotoStudio";
                go.SetActive(true);
                go.GetComponent<SwitchSceneBtn>().OnClick();
                Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "PhotoStudio" && scenes.IsCurrentSceneReady, 400));
                // The meetup UI is built only after PhotoStudio is ready; two frames then let it
                // start.
                var bubble = MeetupScene("Photographer");
                GameRun.RunUntil(() => false, 2);

                // Energy and cash are read before the first answer so both changes can be checked.
                int energy = player.GetState().energy, cash = currency.GetQuantity(RewardType.Cash);
                bubble.answersList.ItemList[0].OnClick(); // the latte, 1 energy
                Assert.Equal(energy - 1, player.GetState().energy);
                // Paying moves the meetup to AfterPay, where a single answer is left.
                Assert.Equal("AfterPay", run.Get<MeetupStateModel>().currentMeetup.stage);
                bubble.answersList.ItemList.Single().OnClick(); // "See you there!": Success, with the meetup's reward
                // The meetup's reward stays pending until collected here.
                run.Get<CollectPendingRewardsSignal>().Dispatch(run.Get<PendingRewardsStateModel>().GetState().items.ToList());

                // The meetup ends, the scene reloads and the mission's task succeeds.
                Assert.True(GameRun.RunUntil(() => mission.tasks.Single(t => t.index == 0).status == "Success", 400));
                // Checked after the meetup has ended: energy fell only by the one paid answer.
                Assert.Equal(energy - 1, player.GetState().energy);
                // The meetup's reward is 50 cash.
                Assert.Equal(cash + 50, currency.GetQuantity(RewardType.Cash));
                Assert.True(run.Get<MeetupStateModel>().HasNoMeetups());
                // The next task starts once the first succeeds.
                Assert.Equal("InProgress", mission.tasks.Single(t => t.index == 1).status);

                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => (string)server.State("missionState")?["activeMissions"]?.AsArray().FirstOrDefault()?["tasks"][0]["status"] == "Success"
                    && (int)server.State("currencyState")["cash"] == cash + 50, 400));
            }
        }

        [Fact]
        public void ThePhoneOpensOnTheScreenAskedForAndTheSoundAndMusicTogglesFlipAndPersist()
        {
            using (var run = new GameRun())
            {
                var modals = run.Get<IModalityManager>();
                run.Get<OpenPhoneSignal>().Dispatch(PhoneModalView.Screens.PartyInvitations);
                var phone = ((AppModalHandle)modals.GetById("PhoneModal")).View.GetComponent<PhoneScreensManager>();
                // Screens are looked up by the enum's integer value.
                Assert.Equal(phone.GetScreen((int)PhoneModalView.Screens.PartyInvitations), phone.ActiveScreen);
                // A second open signal while the phone is up changes its screen; just one screen
                // object stays active.
                run.Get<OpenPhoneSignal>().Dispatch(PhoneModalView.Screens.MyGirls);
                Assert.Equal(phone.GetScreen((int)PhoneModalView.Screens.MyGirls), phone.ActiveScreen);
                Assert.Single(phone.screens, s => s.activeSelf);

                run.Get<OpenProfileDialogSignal>().Dispatch();
                Assert.NotNull(modals.GetById("Profile/ProfilePanel"));

                // The options modal's sound and music toggles.
                new GameObject("Options").AddComponent<OpenOptionsBtn>().OnClick();
                GameRun.RunUntil(() => false, 2);
                var toggles = ((AppModalHandle)modals.GetById("Options/OptionsModal")).View.GetComponentsInChildren<SoundToggle>();
                Assert.Equal(2, toggles.Length);
                // Both toggles start on, which the checks below show means unmuted.
                Assert.All(toggles, t => Assert.True(t.toggle.IsOn));
                // A null pointer event is passed to each toggle's click handler.
                foreach (var t in toggles) t.toggle.OnPointerClick(null);

                Assert.True(run.Get<SfxChannel>().Mute);
                Assert.True(run.Get<BgMusicChannel>().Mute);
                Assert.All(toggles, t => Assert.False(t.toggle.IsOn));
                // After the pause, the mute settings are read back from the PlayerPrefs file in
                // the run's device folder.
                EngineLoop.SendApplicationPause(true);
                var device = System.IO.File.ReadAllLines(System.IO.Path.Combine(run.Folder, "device", "PlayerPrefs.txt"));
                // Each line is tab-separated; both mute keys hold 1.
                Assert.Contains("i\tSfxMute\t1", device);
                Assert.Contains("i\tMusicMute\t1", device);

                // The first toggle is the sound effects one: clicking it again unmutes that
                // channel.
                toggles[0].toggle.OnPointerClick(null);
                Assert.False(run.Get<SfxChannel>().Mute);
            }
        }
    }
}
