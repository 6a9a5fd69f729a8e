/*
 * Tests for the career's flows: crediting pending rewards, doing a job's work, the job's chats,
 * contract and style meter, a job that timed out, extending a job's timer, training and learning
 * skills, and the level and rank ups from XP and followers. Mission2JobInItsScene drives the
 * mission state up to its photo shoot job in PhotoStudio and returns that mission's Job task.
 * WorkScene and SkillScene come from the statically imported JobScenes; each builds a scene's
 * views and returns the chat bubble whose answers the tests click. Results are read from the state
 * models, from modals looked up by id, and from the server store after ForceImmediateSync. Dispose
 * clears the shared first context after each test.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.JobScenes;

namespace Game.Tests
{
    [Collection("Engine")]
    public class CareerJobTests : System.IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so this runs once
        /// per test.
        /// </summary>
        public void Dispose()
        {
            // A finished run leaves its context as the first one, where later views would look for theirs.
            strange.extensions.context.impl.Context.firstContext = null;
        }

        /// <summary>
        /// Collecting the same pending reward twice credits its 50 cash once and removes it from
        /// the pending list.
        /// </summary>
        [Fact]
        public void APendingRewardIsCreditedOnceAndLeavesThePendingList()
        {
            using (var run = new GameRun())
            {
                var pending = run.Get<PendingRewardsStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                int cash = currency.GetQuantity(RewardType.Cash);
                // AddReward returns the new entry; its pendingId is what the collect signal takes.
                var reward = pending.AddReward(RewardType.Cash, 50);

                run.Get<CollectPendingRewardSignal>().Dispatch(reward.pendingId);
                // The second dispatch for an id that has already been collected must add nothing.
                run.Get<CollectPendingRewardSignal>().Dispatch(reward.pendingId);
                GameRun.RunUntil(() => false, 5);

                Assert.Equal(cash + 50, currency.GetQuantity(RewardType.Cash));
                Assert.DoesNotContain(pending.GetState().items, r => r.pendingId == reward.pendingId);
            }
        }

        /// <summary>
        /// Runs the photo shoot job from start to finish. Each click costs one energy and counts
        /// toward progress once its action fills. The finished panel pays one reward per star, the
        /// closing chat ends the job and the mission's Job task, and the server ends up with no
        /// active jobs.
        /// </summary>
        [Fact]
        public void WorkClicksSpendEnergyAndFillTheJobAFinishedJobCreditsItsStarsLeavesTheListAndItsTaskSucceeds()
        {
            using (var run = new GameRun())
            {
                var jobs = run.Get<JobStateModel>();
                var player = run.Get<PlayerStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                var pending = run.Get<PendingRewardsStateModel>();
                // The returned task is the mission's Job task, whose status is checked at the end.
                var task = Mission2JobInItsScene(run);
                var bubble = WorkScene(jobs.currentJob.GetConfig());
                jobs.currentJob.GetConfig().actionsInView = 2; // as TutorialJob, more actions than in view: a finished one rotates out
                var modals = run.Get<IModalityManager>();
                // The start-bonus video is declined and the controller starts the job.
                Assert.True(GameRun.RunUntil(() => modals.GetById("Ad/RewardedVideoJobPanel") != null, 60));
                ((AppModalHandle)modals.GetById("Ad/RewardedVideoJobPanel")).View.GetComponent<RewardedVideoPanelView>().HandleBackButtonPress();
                Assert.True(GameRun.RunUntil(() => jobs.currentJob.stage == "Working", 40));
                // Two more steps let the action buttons appear before the first click.
                GameRun.RunUntil(() => false, 2);

                int clicks = 0;
                // The cap of 100 clicks ends the loop if the finished panel never opens.
                while (modals.GetById("Work/JobFinishedPanel") == null && clicks < 100)
                {
                    int energy = player.GetState().energy, progress = jobs.currentJob.progress;
                    // Only active and enabled buttons count. Their ids, sorted, must match the
                    // job's active actions exactly.
                    var shown = Object.FindObjectsOfType<EnergyActionButtonView>().Where(b => b.isActiveAndEnabled).ToList();
                    Assert.Equal(jobs.currentJob.currentActions.Where(a => a.isActive).Select(a => a.id).OrderBy(id => id), shown.Select(b => b.id).OrderBy(id => id));
                    var button = shown.First();
                    // fills marks the click that completes the button's action. For a three-click
                    // action at fill 2, this click adds 3 to progress; every other click adds
                    // nothing.
                    bool fills = button.CurrentFill + 1 == button.numOfClicksToFill;
                    button.OnClick();
                    clicks++;
                    Assert.Equal(energy - 1, player.GetState().energy);
                    Assert.Equal(progress + (fills ? button.numOfClicksToFill : 0), jobs.currentJob.progress);
                    GameRun.RunUntil(() => false, 40);
                }
                // Level 1's bar is 20 points, a point a click, counted as each action fills (the last may pass it).
                Assert.InRange(clicks, 20, 22);
                // Equality means no clicked action was still partly filled when the panel opened.
                Assert.Equal(clicks, jobs.currentJob.progress);

                // The HUD collects the click rewards; then the finished panel's Collect gives one reward per star.
                run.Get<CollectPendingRewardsSignal>().Dispatch(pending.GetState().items.ToList());
                int stars = jobs.CurrentNumOfStars(), cash = currency.GetQuantity(RewardType.Cash);
                var panel = ((AppModalHandle)modals.GetById("Work/JobFinishedPanel")).View.GetComponent<JobFinishedPanel>();
                // The Collect button becomes interactable only after a few steps; the wait gives
                // it up to 40.
                GameRun.RunUntil(() => panel.collectBtn.interactable, 40);
                panel.OnCollectClick();
                var rewards = pending.GetState().items.ToList();
                run.Get<CollectPendingRewardsSignal>().Dispatch(rewards);
                // One reward per star, and cash rises by exactly their sum.
                Assert.Equal(stars, rewards.Count);
                Assert.Equal(cash + rewards.Sum(r => r.value), currency.GetQuantity(RewardType.Cash));

                // The closing chat's answer ends the job.
                GameRun.RunUntil(() => bubble.answersList.ItemList.Count > 0, 40);
                // The closing chat offers exactly one answer; Single fails otherwise.
                bubble.answersList.ItemList.Single().OnClick();
                Assert.True(GameRun.RunUntil(() => task.status == "Success", 100));
                // Ending the job removes it from the active jobs.
                Assert.Null(jobs.GetJobById("PhotoShootJob"));

                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                // The server must agree: no active jobs, and the same cash as the client.
                Assert.True(GameRun.RunUntil(() => server.State("jobState")?["activeJobs"]?.AsArray().Count == 0
                    && (int)server.State("currencyState")["cash"] == currency.GetQuantity(RewardType.Cash), 400));
            }
        }

        /// <summary>
        /// An action that carries progress past the bar's end must still make the pending Mission3
        /// active.
        /// </summary>
        [Fact]
        public void AnActionThatFillsTheBarPastItsEndStillPutsTheNextPendingMissionOnCall()
        {
            using (var run = new GameRun())
            {
                var jobs = run.Get<JobStateModel>();
                var missions = run.Get<MissionStateModel>();
                Mission2JobInItsScene(run);
                WorkScene(jobs.currentJob.GetConfig());
                var modals = run.Get<IModalityManager>();
                Assert.True(GameRun.RunUntil(() => modals.GetById("Ad/RewardedVideoJobPanel") != null, 60));
                ((AppModalHandle)modals.GetById("Ad/RewardedVideoJobPanel")).View.GetComponent<RewardedVideoPanelView>().HandleBackButtonPress();
                Assert.True(GameRun.RunUntil(() => jobs.currentJob.stage == "Working", 40));
                GameRun.RunUntil(() => false, 2);
                // Mission3 is queued only after the job is working, so only the finishing action
                // can bring it in.
                missions.GetState().pendingMissionIds.Add("Mission3");

                // Two points short of level 1's bar of 20, the three-click Pose fills it to 21.
                jobs.currentJob.progress = 18;
                var pose = Object.FindObjectsOfType<EnergyActionButtonView>().Single(b => b.isActiveAndEnabled && b.id == "Pose");
                for (int i = 0; i < 3; i++)
                {
                    pose.OnClick();
                    GameRun.RunUntil(() => false, 40);
                }

                // 18 plus the three points Pose adds when it fills gives 21.
                Assert.Equal(21, jobs.currentJob.progress);
                // A non-null lookup shows Mission3 became active.
                Assert.NotNull(missions.GetMissionById("Mission3"));
            }
        }

        /// <summary>
        /// Starts from the job's first chat, with its requirements met. The chat answer opens the
        /// contract, and Sign starts the job. The photographer's Ok opens the style meter, which
        /// scores the look; its Collect moves the job past the style meter stage.
        /// </summary>
        [Fact]
        public void TheFirstChatOpensTheContractItsSignStartsTheJobAndTheStyleMetersChatOkOpensTheStyleMeter()
        {
            using (var run = new GameRun())
            {
                Mission2JobInItsScene(run);
                // The stage is set back to FirstChat so the scene opens on the job's first chat.
                run.Get<JobStateModel>().SetStage("FirstChat");
                // The player meets the job's requirements: level 2 and street shoes.
                run.Get<PlayerStateModel>().GetState().level = 2;
                run.Get<OutfitStateModel>().SelectOutfitItem("CanvasShoes");
                bool opened = false;
                // The flag records that the style meter was asked to open.
                run.Get<OpenStyleMeterSignal>().AddListener(() => opened = true);
                var bubble = WorkScene(run.Get<JobStateModel>().currentJob.GetConfig());

                // The job has a restriction, so the first chat's answer opens its contract: both rows met, Sign shown.
                Assert.True(GameRun.RunUntil(() => bubble.answersList.ItemList.Count == 2, 40));
                // The first of the two answers is the one that opens the contract.
                bubble.answersList.ItemList.First().OnClick();
                var modals = run.Get<IModalityManager>();
                Assert.True(GameRun.RunUntil(() => modals.GetById("Work/JobContract") != null, 40));
                var contract = ((AppModalHandle)modals.GetById("Work/JobContract")).View.GetComponent<JobContractView>();
                Assert.Equal("Street Style Shoot", contract.jobTitleTxt.text);
                // Exactly two requirement rows report themselves met: the level and the shoes.
                Assert.Equal(2, contract.jobReqList.ItemList.Count(row => row.IsRestrictionMet()));
                Assert.True(contract.startBtn.gameObject.activeSelf);
                // Calling OnStartJobPressed stands in for a click on Sign.
                contract.OnStartJobPressed();
                Assert.True(GameRun.RunUntil(() => modals.GetById("Work/JobContract") == null, 40));

                // The photographer's line has no answers of its own: its Ok ends the chat.
                Assert.True(GameRun.RunUntil(() => bubble.answersList.ItemList.Count == 1, 60));
                bubble.answersList.ItemList.Single().OnClick();
                Assert.True(GameRun.RunUntil(() => opened, 40));

                // The panel scores the look: its meter runs, then its rewards and the three comments show.
                StyleMeterView panel = null;
                // The lambda assigns panel as it searches, so later asserts use the found view. It
                // waits up to 400 steps for three comments.
                Assert.True(GameRun.RunUntil(() => (panel = Object.FindObjectOfType<StyleMeterView>()) != null
                    && panel.tweetsListView.ItemList.Count == 3, 400));
                Assert.True(panel.collectRewardButton.interactable);
                // A positive job progress reward shows the look was scored.
                Assert.True(run.Get<StyleMeterService>().JobProgressReward.value > 0);
                // Collect closes it, and the job goes on past the style meter.
                panel.OnCollectButtonPressed();
                Assert.True(GameRun.RunUntil(() => run.Get<JobStateModel>().currentJob.stage != "StyleMeter", 100));
            }
        }

        /// <summary>Mission2's call answered and its meetup done, so its job is next: the player is in its scene, its style meter closed.</summary>
        private static TaskData Mission2JobInItsScene(GameRun run)
        {
            // Fetched from the run so the helper moves the same models the test reads.
            var missions = run.Get<MissionStateModel>();
            var jobs = run.Get<JobStateModel>();
            var scenes = run.Get<TabTale.SceneManager.ISceneManager>();
            // The party tutorial the call starts is behind this player.
            run.Get<TutorialStateModel>().GetState().finishedTutorials.Add("FTUE");
            // Both tutorial lists are edited directly on the tutorial state.
            run.Get<TutorialStateModel>().GetState().startedTutorials.Add("CreateParty");
            missions.GetState().pendingMissionIds.Add("Mission2");
            // With Mission2 pending, a session start triggers its call, which is answered yes.
            run.Get<TriggerMissionSignal>().Dispatch("SessionStart");
            run.Get<PhoneCallDoneSignal>().Dispatch(new PhoneCallDoneData { conversationId = "Mission2_Start", answer = "yes" });
            // Marking the photographer meetup done leaves the Job task as the one in progress.
            missions.UpdateMeetupSuccess("MeetPhotographer");
            // Mission2 must have exactly one Job task, and it must be in progress before going on.
            var task = missions.GetMissionById("Mission2").tasks.Single(t => t.GetConfig().type == "Job");
            Assert.Equal("InProgress", task.status);
            scenes.SwitchScene("PhotoStudio");
            // The switch spans many steps; the helper waits for both the PhotoStudio name and the
            // ready flag.
            Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "PhotoStudio" && scenes.IsCurrentSceneReady, 400));
            // EnterJob comes before SetStage because the stage is set on the job just entered.
            jobs.EnterJob("PhotoShootJob");
            jobs.SetStage("StyleMeterDone"); // the style meter has closed
            // Callers wait on this task's status to see the job's outcome.
            return task;
        }

        /// <summary>
        /// A job that was extended and whose time has run out is removed on entering its scene. Its
        /// mission task fails, and no finished panel opens.
        /// </summary>
        [Fact]
        public void AJobWhoseExtendedTimeRanOutLeavesTheListAndFailsItsMissionTask()
        {
            using (var run = new GameRun())
            {
                var jobs = run.Get<JobStateModel>();
                var clock = run.Get<ServerTimeService>();
                var task = Mission2JobInItsScene(run);
                // StartJob comes first; only then are extended and timeout overwritten on the
                // current job.
                jobs.StartJob(); // started earlier, extended, and its time ran out while away
                jobs.currentJob.extended = true;
                // The timeout is one minute ago, written in the server's time format.
                jobs.currentJob.timeout = clock.ToServerString(clock.GetLocalTime().AddMinutes(-1));

                WorkScene(jobs.currentJob.GetConfig());

                Assert.True(GameRun.RunUntil(() => task.status == "Failed", 60));
                Assert.Null(jobs.GetJobById("PhotoShootJob"));
                Assert.Null(run.Get<IModalityManager>().GetById("Work/JobFinishedPanel"));
            }
        }

        /// <summary>
        /// An expired job is extended by paying its extension price in diamonds. The new timeout
        /// lies about one extension from now, a second extension request changes nothing, and the
        /// server stores the same timeout and diamonds.
        /// </summary>
        [Fact]
        public void ExtendingAJobsTimerChargesItsPriceAndMovesTheTimeoutOnce()
        {
            using (var run = new GameRun())
            {
                var jobs = run.Get<JobStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                var clock = run.Get<ServerTimeService>();
                var scenes = run.Get<TabTale.SceneManager.ISceneManager>();
                var modals = run.Get<IModalityManager>();
                // AddJobToActiveJobs must report success before the job can be entered.
                Assert.True(jobs.AddJobToActiveJobs("PhotoShootJob"));
                jobs.EnterJob("PhotoShootJob");
                jobs.StartJob();
                jobs.currentJob.timeout = clock.ToServerString(clock.GetLocalTime().AddMinutes(-1)); // time ran out while away
                var config = jobs.currentJob.GetConfig();
                int diamonds = currency.GetQuantity(RewardType.Diamonds);
                scenes.SwitchScene("PhotoStudio");
                Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "PhotoStudio" && scenes.IsCurrentSceneReady, 400));
                var bubble = WorkScene(config);

                // The video offer is declined; the chat's last answer buys the extension with diamonds.
                Assert.True(GameRun.RunUntil(() => modals.GetById("Ad/RewardedVideoPanel") != null, 60));
                ((AppModalHandle)modals.GetById("Ad/RewardedVideoPanel")).View.GetComponent<RewardedVideoPanelView>().HandleBackButtonPress();
                // The chat offers two answers; the last one is the paid extension.
                Assert.True(GameRun.RunUntil(() => bubble.answersList.ItemList.Count == 2, 60));
                bubble.answersList.ItemList.Last().OnClick();
                // The diamonds are taken at the click, before any step is pumped.
                Assert.Equal(diamonds - config.extentionPrice, currency.GetQuantity(RewardType.Diamonds));
                // The time flies to the job's timer (the HUD's part, as the HUD collects it).
                Assert.True(GameRun.RunUntil(() => run.Get<PendingRewardsStateModel>().GetState().items.Count > 0, 40));
                run.Get<CollectPendingRewardsSignal>().Dispatch(run.Get<PendingRewardsStateModel>().GetState().items.ToList());

                var timeout = ServerTimeService.ToLocal(jobs.currentJob.timeout);
                // Remaining minutes must be between extention minus one and extention. With an
                // extension of 30, for example, 29 to 30, allowing for time passed since the
                // extension.
                Assert.InRange((timeout - clock.GetLocalTime()).TotalMinutes, config.extention - 1, config.extention);
                Assert.True(jobs.currentJob.extended);
                // An extended job reports it can't be extended again.
                Assert.False(jobs.CanExtend());
                Assert.Equal(diamonds - config.extentionPrice, currency.GetQuantity(RewardType.Diamonds));
                Assert.True(GameRun.RunUntil(() => Object.FindObjectsOfType<EnergyActionButtonView>().Any(b => b.isActiveAndEnabled), 60)); // work resumes

                // A second extension moves nothing.
                string once = jobs.currentJob.timeout;
                // A second extension request is dispatched straight, and its pending rewards
                // collected, to show the timeout stays put.
                run.Get<ExtendJobRequestSignal>().Dispatch(config.id, Vector3.zero, null);
                run.Get<CollectPendingRewardsSignal>().Dispatch(run.Get<PendingRewardsStateModel>().GetState().items.ToList());
                Assert.Equal(once, jobs.currentJob.timeout);

                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                // The server's first active job must hold the same timeout, and diamonds lowered
                // by one price.
                Assert.True(GameRun.RunUntil(() => server.State("jobState") != null && (string)server.State("jobState")["activeJobs"][0]["timeout"] == once
                    && (int)server.State("currencyState")["diamonds"] == diamonds - config.extentionPrice, 400));
            }
        }

        /// <summary>
        /// Trains Fitness in the Gym. Each click spends its action's cost, energy going down by one
        /// per click. Reaching level 2 resets progress, completes a Skill task with value 2 and
        /// opens the level-up panel; its OK restarts the coach's chat, and the server saves level
        /// 2.
        /// </summary>
        [Fact]
        public void EachClickSpendsTheActionsCostAndAFullBarRaisesTheSkillAndItsMissionTask()
        {
            using (var run = new GameRun())
            {
                var skills = run.Get<SkillStateModel>();
                var player = run.Get<PlayerStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                // A mission task on the skill, as a job's skill restriction adds it (MissionStateModel.GenerateSkillTask).
                var missions = run.Get<MissionStateModel>();
                missions.AddMissionToActiveMissions("Mission1");
                var mission = missions.GetMissionById("Mission1");
                // The task and its config share index 99 and the mission's current step, and the
                // task is tied to the mission by id.
                var task = new TaskData { index = 99, status = "InProgress" };
                task.SetConfig(new TaskConfigData { type = "Skill", target = "Fitness", value = 2, index = 99, step = mission.GetCurrentStep() });
                task.SetMissionId(mission.id);
                mission.tasks.Add(task);

                // Plenty of energy keeps the training loop from running dry.
                player.GiveEnergy(100, true);
                var scenes = run.Get<TabTale.SceneManager.ISceneManager>();
                scenes.SwitchScene("Gym");
                Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "Gym" && scenes.IsCurrentSceneReady, 400));
                // The scene is built with Fitness's current action ids.
                var bubble = SkillScene(skills.GetSkill("Fitness").currentActions.Select(a => a.id));
                Assert.True(GameRun.RunUntil(() => bubble.answersList.ItemList.Count == 1, 40));
                bubble.answersList.ItemList.Single().OnClick(); // the coach's chat: the skill to train
                Assert.True(GameRun.RunUntil(() => skills.currentSkill != null, 40));
                int clicks = 0;
                // Clicks continue until Fitness leaves level 1, capped at 200 so a stuck level
                // ends the loop.
                while (skills.GetLevelOfSkill("Fitness") == 1 && clicks < 200)
                {
                    var button = Object.FindObjectsOfType<CostActionButtonView>().First();
                    var cost = button.CostData;
                    // money is read only for actions that cost a currency; for Energy actions it
                    // stays 0 and is unused.
                    int energy = player.GetState().energy, money = cost.type == "Energy" ? 0 : currency.GetQuantity(cost.type);
                    button.OnClick();
                    clicks++;
                    // An Energy action costs one energy per click, while a currency action costs
                    // its cost value.
                    if (cost.type == "Energy") Assert.Equal(energy - 1, player.GetState().energy);
                    else Assert.Equal(money - cost.value, currency.GetQuantity(cost.type));
                    GameRun.RunUntil(() => false, 40);
                }

                Assert.Equal(2, skills.GetLevelOfSkill("Fitness"));
                // Progress restarts at 0 on the new level.
                Assert.Equal(0, skills.GetSkill("Fitness").progress);
                Assert.Equal("Success", task.status);
                // The level-up panel tells the new level; its OK closes it and the coach's chat starts again.
                var modals = run.Get<IModalityManager>();
                Assert.True(GameRun.RunUntil(() => modals.GetById("Skills/SkillLevelUpPanel") != null, 40));
                var panel = ((AppModalHandle)modals.GetById("Skills/SkillLevelUpPanel")).View.GetComponent<SkillLevelUpPanel>();
                Assert.Equal("Fitness improved to level 2", panel.message.text);
                panel.uiOkButton.onClick.Invoke();
                // Both the panel closing and the chat's single answer returning must hold within
                // 60 steps.
                Assert.True(GameRun.RunUntil(() => modals.GetById("Skills/SkillLevelUpPanel") == null && bubble.answersList.ItemList.Count == 1, 60));

                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                // The server's skills array must hold Fitness at level 2.
                Assert.True(GameRun.RunUntil(() => server.State("skillState") != null
                    && server.State("skillState")["skills"].AsArray().Any(k => (string)k["id"] == "Fitness" && (int)k["level"] == 2), 400));
            }
        }

        /// <summary>
        /// After a restart, using the one-click PersonalTrainer diamond action still leaves at most
        /// two Energy actions active.
        /// </summary>
        [Fact]
        public void AfterARestartAFinishedDiamondActionLeavesNoMoreEnergyActionsThanTheirMaximum()
        {
            using (var run = new GameRun())
            {
                // Each pass enters the Gym and opens the coach's chat. The second pass does so
                // after a restart, on the saved actions.
                for (int start = 0; start < 2; start++)
                {
                    if (start == 1) run.Restart(); // the chosen actions are saved and kept
                    // The models are fetched inside the loop so the second pass reads the
                    // restarted run's.
                    var skills = run.Get<SkillStateModel>();
                    var scenes = run.Get<TabTale.SceneManager.ISceneManager>();
                    scenes.SwitchScene("Gym");
                    Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "Gym" && scenes.IsCurrentSceneReady, 400));
                    var bubble = SkillScene(skills.GetSkill("Fitness").currentActions.Select(a => a.id));
                    Assert.True(GameRun.RunUntil(() => bubble.answersList.ItemList.Count == 1, 40));
                    bubble.answersList.ItemList.Single().OnClick();
                    Assert.True(GameRun.RunUntil(() => skills.currentSkill != null, 40));
                }
                // Fitness has three Energy actions, two shown at most; the one-click Diamonds action frees only a Diamonds place.
                Object.FindObjectsOfType<CostActionButtonView>().Single(b => b.id == "PersonalTrainer").OnClick();
                GameRun.RunUntil(() => false, 40);
                // The restarted run's model is read again, and exactly two Energy actions must be
                // active.
                Assert.Equal(2, run.Get<SkillStateModel>().GetActiveActions().Count(a => a.GetActionButtonType() == "Energy"));
            }
        }

        /// <summary>
        /// Learn raises Fitness by one and charges its first cost in cash. Skip with too few
        /// diamonds leaves the level and the diamonds alone and opens a dialog saying so.
        /// </summary>
        [Fact]
        public void LearningASkillFromTheListPaysAndRaisesItSkippingWithTooLittleMoneyPaysNothingAndSaysSo()
        {
            using (var run = new GameRun())
            {
                var skills = run.Get<SkillStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                var config = run.Get<SkillConfigModel>().GetConfig("Fitness");
                run.Get<OpenSkillsDialogSignal>().Dispatch();
                // The dialog is found by type, as the signal creates it.
                var panel = Object.FindObjectOfType<SkillsPanelView>();
                // The list shows a row for each of the player's skills.
                var list = panel.skillsItemListView;
                // Rows come in the order Fitness, then Education.
                Assert.Equal(new[] { "Fitness", "Education" }, list.ItemList.Select(row => row._data.id));
                int level = skills.GetLevelOfSkill("Fitness"), cash = currency.GetQuantity(RewardType.Cash);

                list.ItemList.First().OnLearnPressed();

                Assert.Equal(level + 1, skills.GetLevelOfSkill("Fitness"));
                // The learn price is the first entry of Fitness's costs.
                Assert.Equal(cash - config.costs[0].value, currency.GetQuantity(RewardType.Cash));
                // The row's level text updates to the new level.
                Assert.Equal("Level " + (level + 1), list.ItemList.First().uiLevel.text);

                // Removing all the diamonds but one leaves exactly 1. With 20 diamonds, for
                // example, 19 are removed.
                currency.DecreaseCosts(new List<CostData> { new CostData(RewardType.Diamonds, currency.GetQuantity(RewardType.Diamonds) - 1) });
                var general = (GeneralDialogService)run.Get<IGeneralDialogService>();
                // The dialog prefab becomes a bare object carrying ShownDialog, so the message
                // handed to the dialog can be read back.
                general.prefab = new GameObject("GeneralDialog", typeof(ShownDialog));
                list.ItemList.First().OnSkipPressed();

                Assert.Equal(level + 1, skills.GetLevelOfSkill("Fitness"));
                // The skip changed nothing: still one diamond, still the same level.
                Assert.Equal(1, currency.GetQuantity(RewardType.Diamonds));
                var shown = ((AppModalHandle)run.Get<IModalityManager>().GetById("GeneralDialog")).View.GetComponent<ShownDialog>();
                Assert.Equal("Not enough diamonds to skip", shown.data.message);
            }
        }

        /// <summary>
        /// A minimal IGeneralDialog that only keeps the data it is given, so a test can read the
        /// dialog's message.
        /// </summary>
        private class ShownDialog : MonoBehaviour, IGeneralDialog
        {
            public GeneralDialogData data;
            public void SetData(GeneralDialogData data) { this.data = data; }
        }

        /// <summary>
        /// XP exactly equal to what the level still needs raises the level by one and fills energy
        /// to the new level's maximum. The level-up panel's rewards, collected twice, are credited
        /// once.
        /// </summary>
        [Fact]
        public void XpPastTheLevelsNeedRaisesTheLevelOnceAndRefillsEnergy()
        {
            using (var run = new GameRun())
            {
                var player = run.Get<PlayerStateModel>();
                var levels = run.Get<LevelConfigModel>();
                int level = player.GetState().level;
                // need is the XP left to the next level. With xpToNext of 100 and 40 XP held, for
                // example, it is 60.
                int need = levels.GetLevelConfig(level).xpToNext - player.GetState().xp;

                run.Get<CollectRewardsSignal>().Dispatch(new List<RewardItemData> { new RewardItemData { type = RewardType.XP, value = need } });
                GameRun.RunUntil(() => false, 5);

                var after = player.GetState();
                Assert.Equal(level + 1, after.level);
                Assert.Equal(levels.GetLevelConfig(after.level).maxEnergy, after.energy);

                // The level-up modal opened; its Collect sends the rewards on the pickup path, the HUD collects them.
                var rewards = after.pendingDialogReward.ToList();
                var currency = run.Get<CurrencyStateModel>();
                int cash = currency.GetQuantity(RewardType.Cash);
                Object.FindObjectOfType<LevelUpPanelView>().OnCollectClick();
                run.Get<CollectPendingRewardsSignal>().Dispatch(rewards);
                // The same rewards are collected twice; the cash check proves only one collect
                // counts.
                run.Get<CollectPendingRewardsSignal>().Dispatch(rewards);
                GameRun.RunUntil(() => false, 5);

                Assert.Equal(cash + rewards.Where(r => r.type == RewardType.Cash).Sum(r => r.value), currency.GetQuantity(RewardType.Cash));
                Assert.Contains(rewards, r => r.type == RewardType.Cash);
                // A null list counts as empty here, so a cleared list passes either way.
                Assert.Empty(player.GetState().pendingDialogReward ?? new List<RewardItemData>());
                Assert.Empty(run.Get<PendingRewardsStateModel>().GetState().items);
            }
        }
    
        /// <summary>
        /// Followers reaching the next rank's threshold raise the rank by one and queue the rank-up
        /// panel. Its Collect clears the pending dialog, and its rewards, collected twice, are
        /// credited once.
        /// </summary>
        [Fact]
        public void FollowersPastTheRanksNeedRaiseTheRankAndItsRewardsAreCreditedOnceCollected()
        {
            using (var run = new GameRun())
            {
                var player = run.Get<PlayerStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                var collect = run.Get<CollectRewardsSignal>();
                int rank = player.GetState().rank;
                // Max keeps at least one follower in the reward. With 150 needed and 120 held it
                // sends 30; if the player already had 160 it still sends 1.
                int need = System.Math.Max(1, run.Get<RankConfigModel>().GetRankConfig(rank + 1).followers - player.GetState().followers);

                collect.Dispatch(new List<RewardItemData> { new RewardItemData { type = RewardType.Followers, value = need } });
                GameRun.RunUntil(() => false, 5);
                Assert.Equal(rank + 1, player.GetState().rank);
                // The rank-up panel is recorded as the player's pending dialog.
                Assert.Equal("Ranks/RankUpPanel", player.GetState().pendingDialog);

                // The rank-up panel opens with the rank's rewards; its Collect sends them pending and clears the
                // pending dialog (no reopening at the next scene), then the HUD collects them (twice here: credited once).
                var modals = run.Get<IModalityManager>();
                Assert.True(GameRun.RunUntil(() => modals.GetById("Ranks/RankUpPanel") != null, 40));
                // The rank-up panel's view is a LevelUpPanelView.
                var panel = ((AppModalHandle)modals.GetById("Ranks/RankUpPanel")).View.GetComponent<LevelUpPanelView>();
                var rewards = player.GetState().pendingDialogReward.ToList();
                // The panel lists one row for each pending dialog reward.
                Assert.Equal(rewards.Count, panel.rewardsList.ItemList.Count);
                int cash = currency.GetQuantity(RewardType.Cash), diamonds = currency.GetQuantity(RewardType.Diamonds);
                panel.OnCollectClick();
                Assert.Equal(string.Empty, player.GetState().pendingDialog);
                var pending = run.Get<PendingRewardsStateModel>().GetState().items.ToList();
                run.Get<CollectPendingRewardsSignal>().Dispatch(pending);
                run.Get<CollectPendingRewardsSignal>().Dispatch(pending);
                GameRun.RunUntil(() => false, 5);

                // A non-empty reward list keeps the cash and diamond checks from passing with
                // nothing credited.
                Assert.NotEmpty(rewards);
                Assert.Null(modals.GetById("Ranks/RankUpPanel"));
                Assert.Equal(cash + rewards.Where(r => r.type == RewardType.Cash).Sum(r => r.value), currency.GetQuantity(RewardType.Cash));
                Assert.Equal(diamonds + rewards.Where(r => r.type == RewardType.Diamonds).Sum(r => r.value), currency.GetQuantity(RewardType.Diamonds));
                // Both collects leave no pending reward behind.
                Assert.Empty(run.Get<PendingRewardsStateModel>().GetState().items);
            }
        }
    }
}
