using System.Linq;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using Xunit;
using PlayerPrefs = TabTale.PlayerPrefs;

namespace Game.Tests
{
    /// <summary>
    /// App jobs (issue 16) run from the start into Home.
    /// </summary>
    [Collection("Engine")]
    public class AppJobTests
    {
        [Fact]
        public void U1_TheSkillsTutorialRunsStepByStepUnlocksTheCollegeAndOnceFinishedDoesNotStartAgain()
        {
            using (var run = new GameRun())
            {
                var state = run.Get<TutorialStateModel>().GetState();
                var map = run.Get<MapStateModel>();
                var scenes = GameApplication.Instance.SceneManager;
                var jobComplete = new TutorialTriggerData("JobComplete", "TutorialJob");
                Assert.True(map.IsBuildingLocked("College"));

                // WorkControllerView dispatches this when the tutorial job is done.
                run.Get<StartTutorialByTriggerSignal>().Dispatch(jobComplete);
                Assert.Equal("Skills", state.activeTutorial);
                Assert.Equal(1, state.tutorialStep);
                Assert.False(map.IsBuildingLocked("College"));

                scenes.SwitchScene("Map");
                GameRun.RunUntil(() => scenes.CurrentScene == "Map" && scenes.IsCurrentSceneReady);
                Assert.Contains("Skills", state.startedTutorials);

                // Each step's command ends its step with this signal.
                var stepEnded = run.Get<TutorialStepEndedSignal>();
                stepEnded.Dispatch(1, 0f);
                Assert.Equal(2, state.tutorialStep);
                stepEnded.Dispatch(1, 0f);
                Assert.Equal(2, state.tutorialStep);
                stepEnded.Dispatch(2, 0f);
                Assert.Equal(string.Empty, state.activeTutorial);
                Assert.Equal(new[] { "Skills" }, state.finishedTutorials);

                run.Get<StartTutorialByTriggerSignal>().Dispatch(jobComplete);
                Assert.Equal(string.Empty, state.activeTutorial);
            }
        }

        [Fact]
        public void U2_TheNameEnteredInTheChooseNameStepIsSavedAndSyncedAndAnEmptyOneIsRefused()
        {
            using (var run = new GameRun())
            {
                var player = run.Get<PlayerStateModel>();
                // The ChooseName tutorial's first step opens the name dialog in Home.
                run.Get<StartTutorialSignal>().Dispatch("ChooseName");
                Assert.True(GameRun.RunUntil(() => Object.FindObjectOfType<ChooseUserNameDialogView>() != null, 100));
                var dialog = Object.FindObjectOfType<ChooseUserNameDialogView>();
                GameRun.RunUntil(() => dialog.inputField.text == "Girl", 100);

                dialog.inputField.text = string.Empty;
                dialog.OnDoneButtonClicked();
                GameRun.RunUntil(() => false, 20);
                Assert.Equal(string.Empty, player.GetState().name);
                Assert.NotNull(run.Get<IModalityManager>().GetById("GeneralDialog"));
                Assert.NotNull(Object.FindObjectOfType<ChooseUserNameDialogView>());

                dialog.inputField.text = "Anna";
                dialog.OnDoneButtonClicked();
                Assert.Equal("Anna", player.GetState().name);
                Assert.Equal(2, run.Get<TutorialStateModel>().GetState().tutorialStep);
                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => (string)server.State("playerState")["name"] == "Anna", 400));
            }
        }

        [Fact]
        public void U20_TheFirstSceneAfterLoginOffersTheGiftOnceADayAndThePickedBoxIsCreditedOnce()
        {
            using (var run = new GameRun())
            {
                var modals = run.Get<IModalityManager>();
                var scenes = GameApplication.Instance.SceneManager;
                var currency = run.Get<CurrencyStateModel>();
                var sync = run.Get<ModelSyncService>();
                System.Func<bool> offered = () => modals.GetById(DailyGiftView.PATH) != null;
                Assert.False(offered());
                // A player past the daily gift tutorial logs in again (her second session).
                run.Get<TutorialStateModel>().GetState().finishedTutorials.Add("DailyGift");
                sync.ForceLogin();
                Assert.True(GameRun.RunUntil(offered, 1000));
                GameRun.RunUntil(() => false, 5);
                int diamonds = currency.GetQuantity("Diamonds");

                var panel = Object.FindObjectOfType<DailyGiftView>();
                panel.OnGiftButtonClick(3);
                GameRun.RunUntil(() => false, 30);
                panel.OnImDoneButtonClicked();
                panel.OnCollectClicked();
                GameRun.RunUntil(() => !offered(), 100);
                scenes.SwitchScene("Map");
                GameRun.RunUntil(() => scenes.CurrentScene == "Map" && scenes.IsCurrentSceneReady);
                // The first day's gift (daily_gift_pool_config level 1001) is one diamond.
                Assert.Equal(diamonds + 1, currency.GetQuantity("Diamonds"));

                sync.ForceLogin();
                Assert.False(GameRun.RunUntil(offered, 600));
                Assert.Equal(diamonds + 1, currency.GetQuantity("Diamonds"));
                sync.ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => (int)server.State("currencyState")["diamonds"] == diamonds + 1 && (int)server.State("dailyBonusState")["dayIndex"] == 1, 400));
            }
        }

        [Fact]
        public void U34_RatePanelIsAskedForOnceThePointsAddUpThenTheCountStartsOver()
        {
            using (var run = new GameRun())
            {
                var point = run.Get<RateUsSatisfactionPointSignal>();
                var modals = run.Get<IModalityManager>();
                for (int i = 0; i < 9; ++i) point.Dispatch("JobDone", false);
                Assert.Equal(9, PlayerPrefs.GetValue(RateUs.Points, 0));
                Assert.Null(modals.GetById("RateUs/RateUsPanel"));

                point.Dispatch("JobDone", false);
                Assert.NotNull(modals.GetById("RateUs/RateUsPanel"));
                Assert.Equal(0, PlayerPrefs.GetValue(RateUs.Points, 0));
                Assert.Equal("JobDone", PlayerPrefs.GetValue("RateUsTrigger", string.Empty));
            }
        }

        [Fact]
        public void U37_BackOpensTheQuitDialogCancelClosesItAndQuitEndsTheFrameLoop()
        {
            using (var run = new GameRun())
            {
                var back = new GameObject("back").AddComponent<SceneBackButtonHandler>();
                GameRun.RunUntil(() => true, 1);
                Assert.True(back.HandleBackButtonPress());
                var dialog = Object.FindObjectOfType<QuitDialogView>();
                Assert.NotNull(dialog);
                GameRun.RunUntil(() => false, 1);
                Assert.Equal("Leaving?", dialog.uiTitle.text);

                dialog.HandleBackButtonPress();
                GameRun.RunUntil(() => false, 1);
                Assert.Null(Object.FindObjectOfType<QuitDialogView>());
                Assert.False(EngineLoop.QuitRequested);

                back.HandleBackButtonPress();
                Object.FindObjectOfType<QuitDialogView>().OnQuitPressed();
                Assert.True(EngineLoop.QuitRequested);
                EngineLoop.Run();
                Assert.Null(Object.FindObjectOfType<QuitDialogView>());
            }
        }
    }
}
