using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Missions, meetups, the phone and sound (issue 14), each from the game started into Home.
    /// </summary>
    [Collection("Engine")]
    public class MissionJobTests : System.IDisposable
    {
        public void Dispose()
        {
            strange.extensions.context.impl.Context.firstContext = null;
        }

        /// <summary>The player has finished the first tutorial; a trigger puts the first mission on call.</summary>
        private static MissionStateModel TriggerFirstMission(GameRun run)
        {
            run.Get<TutorialStateModel>().GetState().finishedTutorials.Add("FTUE");
            run.Get<TriggerMissionSignal>().Dispatch("SessionStart");
            return run.Get<MissionStateModel>();
        }

        /// <summary>The first mission triggered and its call answered, as U16 ends.</summary>
        private static MissionData AcceptFirstMission(GameRun run)
        {
            var missions = TriggerFirstMission(run);
            run.Get<PhoneCallDoneSignal>().Dispatch(new PhoneCallDoneData { conversationId = "Mission1_Start", answer = "yes" });
            return missions.GetMissionById("Mission1");
        }

        /// <summary>The mission's job from its start to its end, with the given job points collected on the way.</summary>
        private static void WorkJob(GameRun run, string jobId, int jobPoints)
        {
            var jobs = run.Get<JobStateModel>();
            jobs.EnterJob(jobId);
            jobs.StartJob();
            run.Get<CollectRewardsSignal>().Dispatch(new List<RewardItemData> { new RewardItemData { type = RewardType.JobPoints, value = jobPoints, extraInfo = jobId } });
            jobs.EndJob();
        }

        [Fact]
        public void U16_ATriggeredMissionWaitsOnCallAndAcceptingTheCallMakesItActiveWithItsFirstTasks()
        {
            using (var run = new GameRun())
            {
                var missions = TriggerFirstMission(run);
                Assert.Equal("OnCall", missions.GetMissionById("Mission1").stage);
                MissionData notified = null;
                run.Get<MissionNotificationSignal>().AddListener(m => notified = m);

                // Mission1's call does not ring in Home; the next scene's start shows it on the phone.
                run.Get<TabTale.SceneManager.ISceneManager>().SwitchScene("Map");
                Assert.True(GameRun.RunUntil(() => notified != null, 400));
                run.Get<OpenPhoneCallSignal>().Dispatch(notified);
                var call = (AppModalHandle)run.Get<IModalityManager>().GetById("PhoneCall/PhoneCall");
                call.View.GetComponent<PhoneCallView>().answersList.ItemList.Single().OnClick();

                var mission = missions.GetMissionById("Mission1");
                Assert.Equal("Active", mission.stage);
                Assert.Equal(new[] { "InProgress", "NotStarted" }, mission.tasks.OrderBy(t => t.index).Select(t => t.status));
                Assert.NotNull(run.Get<JobStateModel>().GetJobById("TutorialJob"));
                Assert.True(GameRun.RunUntil(() => run.Get<IModalityManager>().GetById("PhoneCall/PhoneCall") == null, 100));

                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => (string)server.State("missionState")?["activeMissions"]?.AsArray().FirstOrDefault()?["stage"] == "Active", 400));
            }
        }

        [Fact]
        public void U17_TheTasksAdvanceWithThePlayersActionsAndEndingTheMissionCreditsItsRewardAndRemovesIt()
        {
            using (var run = new GameRun())
            {
                var mission = AcceptFirstMission(run);
                var currency = run.Get<CurrencyStateModel>();
                var scenes = run.Get<TabTale.SceneManager.ISceneManager>();

                WorkJob(run, "TutorialJob", 1);
                Assert.Equal(new[] { "Success", "InProgress" }, mission.tasks.OrderBy(t => t.index).Select(t => t.status));

                // The second task: anything bought at Street Fashion.
                scenes.SwitchScene("URURBAN_f1");
                Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "URURBAN_f1" && scenes.IsCurrentSceneReady, 400));
                run.Get<OutfitItemBuySignal>().Dispatch("CanvasShoes");
                Assert.Equal("Success", mission.stage);

                int cash = currency.GetQuantity(RewardType.Cash);
                run.Get<EndMissionRequestSignal>().Dispatch("Mission1", Vector3.zero);
                run.Get<CollectPendingRewardsSignal>().Dispatch(run.Get<PendingRewardsStateModel>().GetState().items.ToList());
                GameRun.RunUntil(() => false, 5);

                Assert.Equal(cash + 200, currency.GetQuantity(RewardType.Cash));
                Assert.Null(run.Get<MissionStateModel>().GetMissionById("Mission1"));
                Assert.Equal(new[] { "Mission2" }, run.Get<MissionStateModel>().GetState().pendingMissionIds);

                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => server.State("missionState") != null && server.State("missionState")["activeMissions"].AsArray().Count == 0
                    && (int)server.State("currencyState")["cash"] == cash + 200, 400));
            }
        }

        [Fact]
        public void U17_AMissionFailedByItsJobCostsItsPermilOfFollowersAndCreditsNoReward()
        {
            using (var run = new GameRun())
            {
                var mission = AcceptFirstMission(run);
                var player = run.Get<PlayerStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                run.Get<CollectRewardsSignal>().Dispatch(new List<RewardItemData> { new RewardItemData { type = RewardType.Followers, value = 500 } });
                int followers = player.GetState().followers, cash = currency.GetQuantity(RewardType.Cash);

                // No job points: no stars, the job task fails and the mission with it.
                WorkJob(run, "TutorialJob", 0);
                Assert.Equal("Failed", mission.stage);
                Assert.Equal(new[] { "Failed", "Canceled" }, mission.tasks.OrderBy(t => t.index).Select(t => t.status));

                run.Get<EndMissionRequestSignal>().Dispatch("Mission1", Vector3.zero);
                GameRun.RunUntil(() => false, 5);

                Assert.Equal(followers - followers * 20 / 1000, player.GetState().followers);
                Assert.Equal(cash, currency.GetQuantity(RewardType.Cash));
                Assert.Empty(run.Get<PendingRewardsStateModel>().GetState().items);
                Assert.Null(run.Get<MissionStateModel>().GetMissionById("Mission1"));
            }
        }
    }
}
