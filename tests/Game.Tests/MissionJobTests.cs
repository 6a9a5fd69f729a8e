using System.Linq;
using TabTale;
using TabTale.CityGirl;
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
    }
}
