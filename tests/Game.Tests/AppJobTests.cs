/*
 * End-to-end xUnit tests that drive the game from a fresh GameRun through its tutorials, name
 * entry, daily gift, rate-us panel and quit dialog. Each test resolves models, signals and
 * services with run.Get, then calls view handlers directly in place of taps. GameRun.RunUntil
 * advances the loop until a condition holds or a step limit runs out. Scene contents are assembled
 * in code, either by helpers called before the switch or through SceneManager.SceneBuilders.
 * Results are checked in local state, in analytics events recorded by DDNA, and in the server's
 * stored player state after a forced sync. The "Engine" collection keeps these tests from running
 * in parallel with other tests in that collection.
 */
using System.Collections.Generic;
using System.Linq;
using DeltaDNA;
using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PlayerPrefs = TabTale.PlayerPrefs;

namespace Game.Tests
{
    /// <summary>
    /// App jobs run from the start into Home.
    /// </summary>
    [Collection("Engine")]
    public class AppJobTests
    {
        /// <summary>
        /// Walks the FTUE through all three steps. Step 1 is the name dialog, step 2 is the Caffe
        /// on the map, and step 3 is the first MakeCoffee tap. It then checks that the finished
        /// tutorial survives a new trigger and reaches the server.
        /// </summary>
        [Fact]
        public void ANewPlayersFirstTutorialStartsInHomeEachStepMovesItOnAndItsEndPutsTheFirstMissionOnCall()
        {
            using (var run = new GameRun(firstTutorial: true))
            {
                var state = run.Get<TutorialStateModel>().GetState();
                var missions = run.Get<MissionStateModel>();
                var scenes = GameApplication.Instance.SceneManager;
                // At the start (SessionStart was triggered) the FTUE is on its first step and no mission is on call.
                Assert.Equal("FTUE", state.activeTutorial);
                Assert.Equal(1, state.tutorialStep);
                Assert.Contains("FTUE", state.startedTutorials);
                Assert.Null(missions.GetMissionById("Mission1"));
                // The name dialog must appear within 100 steps of the start; the view itself is
                // fetched on the next line.
                Assert.True(GameRun.RunUntil(() => Object.FindObjectOfType<ChooseUserNameDialogView>() != null, 100));

                var dialog = Object.FindObjectOfType<ChooseUserNameDialogView>();
                // The map parts are built before the name is submitted, so they already exist when
                // step 2 begins.
                var caffe = MapStepScene();
                dialog.inputField.text = "Anna";
                dialog.OnDoneButtonClicked();
                Assert.Equal(2, state.tutorialStep);
                // Step 2 spotlights the Caffe; the building's click ends in its scene, whose load ends the step.
                Assert.True(GameRun.RunUntil(() => caffe.hand.hand.activeSelf, 100));
                // The work scene's root is under DontDestroyOnLoad, so the Single load of "Caffe"
                // below does not destroy it. The stub SceneManager destroys only root objects
                // outside the kept scene.
                var coffee = WorkStepScene();
                scenes.SwitchScene("Caffe");
                // No step limit is given here. The step count is checked on the next line in any
                // case.
                GameRun.RunUntil(() => scenes.CurrentScene == "Caffe" && scenes.IsCurrentSceneReady);
                Assert.Equal(3, state.tutorialStep);
                // Step 3 opens the MakeCoffee button; its first tap ends the step.
                Assert.True(GameRun.RunUntil(() => coffee.isActiveAndEnabled, 100));
                coffee.OnClick();
                // An empty activeTutorial means no tutorial is running.
                Assert.Equal(string.Empty, state.activeTutorial);
                Assert.Equal(new[] { "FTUE" }, state.finishedTutorials);

                // SessionStart is dispatched again only after the FTUE is finished, and now it
                // puts Mission1 on call.
                run.Get<TriggerMissionSignal>().Dispatch("SessionStart");
                Assert.NotNull(missions.GetMissionById("Mission1"));
                // Starting the finished FTUE again leaves no tutorial active.
                run.Get<StartTutorialSignal>().Dispatch("FTUE");
                Assert.Equal(string.Empty, state.activeTutorial);
                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                // The server copy is polled for up to 400 steps. finishedTutorials must contain
                // "FTUE" and activeTutorial must be empty.
                Assert.True(GameRun.RunUntil(() => server.State("tutorialState")["finishedTutorials"].AsArray().Any(t => (string)t == "FTUE")
                    && (string)server.State("tutorialState")["activeTutorial"] == string.Empty, 400));
            }
        }

        /// <summary>The parts of Home's map the FTUE's map step reads: the tutorial map controller, its mask and hand, the spotlight, the Caffe building, the camera and the UI root.</summary>
        private static TutorialMapController MapStepScene()
        {
            // The root stays inactive while its parts are added and wired and is activated at the
            // end. That way, the components' start-up calls see the fields set below, as with
            // Unity's deferred Awake on inactive objects.
            var root = new GameObject("Map", typeof(RectTransform));
            root.SetActive(false);
            // A camera is created only when no camera tagged MainCamera exists yet.
            if (Camera.main == null) new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
            root.AddComponent<UIRoot>();
            var spotlight = root.AddComponent<SpotLightController>();
            spotlight._spotLight = new GameObject("Spot", typeof(Image));
            var building = new GameObject("Caffe", typeof(PolygonCollider2D)).AddComponent<MapStructureView>();
            building.id = "Caffe";
            building.transform.SetParent(root.transform);
            var controller = root.AddComponent<TutorialMapController>();
            controller.eventBlockerMask = new GameObject("Mask");
            controller.hand = new GameObject("Hand", typeof(Animator)).AddComponent<TutorialHand>();
            controller.hand._anim = controller.hand.GetComponent<Animator>();
            controller.hand.hand = new GameObject("Finger");
            // The finger is hidden here so the test can tell when the tutorial turns it on.
            controller.hand.hand.SetActive(false);
            root.SetActive(true);
            return controller;
        }

        /// <summary>The parts of the Caffe the FTUE's action button step reads (work scene, its MakeCoffee button, the UI elements, the hand), kept into the Caffe scene.</summary>
        private static EnergyActionButtonView WorkStepScene()
        {
            var root = new GameObject("Caffe");
            root.SetActive(false);
            // The root is kept across the Single scene load that the test starts right after this
            // helper returns.
            Object.DontDestroyOnLoad(root);
            var button = new GameObject("MakeCoffee").AddComponent<EnergyActionButtonView>();
            button.id = "MakeCoffee";
            button.transform.SetParent(root.transform);
            root.AddComponent<WorkSceneView>();
            var hud = new GameObject("HudEnergy");
            hud.transform.SetParent(root.transform);
            root.AddComponent<UiElementsManager>().listOfUiElements = new List<UiElementsManager.ElementById> { new UiElementsManager.ElementById { id = "HudEnergy", element = hud } };
            var hand = new GameObject("Hand", typeof(Animator)).AddComponent<TutorialHand>();
            // This hand is placed at the Action1 location.
            hand.handLocation = TutorialHand.Location.Action1;
            hand._anim = hand.GetComponent<Animator>();
            hand.hand = new GameObject("Finger");
            hand.transform.SetParent(root.transform);
            // Activation comes last, after the button, the UI element list and the hand are
            // parented and set.
            root.SetActive(true);
            return button;
        }

        /// <summary>
        /// Triggers the Skills tutorial with the tutorial job's completion. Step 1 is a Gym tap on
        /// the Map and step 2 is the Treadmill taps. A second identical trigger must not restart
        /// it.
        /// </summary>
        [Fact]
        public void TheSkillsTutorialRunsStepByStepUnlocksTheCollegeAndOnceFinishedDoesNotStartAgain()
        {
            using (var run = new GameRun())
            {
                var state = run.Get<TutorialStateModel>().GetState();
                var map = run.Get<MapStateModel>();
                var scenes = GameApplication.Instance.SceneManager;
                var jobComplete = new TutorialTriggerData("JobComplete", "TutorialJob");
                // The College starts locked; the tutorial's start unlocks it (checked below).
                Assert.True(map.IsBuildingLocked("College"));

                // WorkControllerView dispatches this when the tutorial job is done.
                run.Get<StartTutorialByTriggerSignal>().Dispatch(jobComplete);
                Assert.Equal("Skills", state.activeTutorial);
                Assert.Equal(1, state.tutorialStep);
                Assert.False(map.IsBuildingLocked("College"));

                // Step 1 waits on the Map for the tap on the Gym; its zoom ends the step and leads into the Gym.
                MapStructureView gym = null;
                // Builders run when the named scene is loaded. The closure captures the Map's Gym
                // building so the test can tap it once the Map is ready.
                UnityEngine.SceneManagement.SceneManager.SceneBuilders["Map"] = s => gym = MapScene("Gym");
                UnityEngine.SceneManagement.SceneManager.SceneBuilders["Gym"] = s => JobScenes.SkillScene(new[] { "Treadmill" });
                scenes.SwitchScene("Map");
                GameRun.RunUntil(() => scenes.CurrentScene == "Map" && scenes.IsCurrentSceneReady);
                Assert.Contains("Skills", state.startedTutorials);
                gym.OnClick();
                Assert.Equal(2, state.tutorialStep);
                Assert.True(GameRun.RunUntil(() => scenes.CurrentScene == "Gym" && scenes.IsCurrentSceneReady, 400));
                // Step 2 opens the Fitness skill's Treadmill button; its taps fill the bar and end the tutorial.
                var treadmill = Object.FindObjectsOfType<CostActionButtonView>().Single();
                Assert.True(GameRun.RunUntil(() => treadmill.isActiveAndEnabled, 100));
                // The tutorial is still active before each of the three taps and has ended after
                // the loop. Each tap is followed by 40 steps for its effects to settle.
                for (int i = 0; i < 3; i++)
                {
                    Assert.Equal("Skills", state.activeTutorial);
                    treadmill.OnClick();
                    GameRun.RunUntil(() => false, 40);
                }
                Assert.Equal(string.Empty, state.activeTutorial);
                Assert.Equal(new[] { "Skills" }, state.finishedTutorials);
                // Its last progress report counts the Skills tutorial's own two steps.
                Assert.Contains("\"tutorialStepsCompleted\":2,\"tutorialStepsRequired\":2", Singleton<DDNA>.Instance.Recorded.Last(e => e.Name == "tutorial").ToString());

                // The same trigger after the tutorial has finished starts nothing.
                run.Get<StartTutorialByTriggerSignal>().Dispatch(jobComplete);
                Assert.Equal(string.Empty, state.activeTutorial);
            }
        }

        /// <summary>The Map's parts a building tap reads: the map view with the building, and the camera's zoom.</summary>
        private static MapStructureView MapScene(string buildingId)
        {
            // As in MapStepScene, the root is kept inactive until the building, map view, hint and
            // camera are in place.
            var root = new GameObject("Map");
            root.SetActive(false);
            var building = JobScenes.Part<MapStructureView>(root, buildingId);
            building.id = buildingId;
            root.AddComponent<MapView>().mapArrowHint = JobScenes.Part<MapArrowHintView>(root, "Hint");
            JobScenes.Part<AnimatedZoom>(root, "Camera", true, typeof(Camera));
            root.SetActive(true);
            return building;
        }

        /// <summary>
        /// An empty name is refused: it is not stored, a GeneralDialog modal appears and the name
        /// dialog stays open. A valid name is stored, ends the ChooseName tutorial and reaches the
        /// server.
        /// </summary>
        [Fact]
        public void TheNameEnteredInTheChooseNameStepIsSavedAndSyncedAndAnEmptyOneIsRefused()
        {
            using (var run = new GameRun())
            {
                var player = run.Get<PlayerStateModel>();
                // The ChooseName tutorial's first step opens the name dialog in Home.
                run.Get<StartTutorialSignal>().Dispatch("ChooseName");
                Assert.True(GameRun.RunUntil(() => Object.FindObjectOfType<ChooseUserNameDialogView>() != null, 100));
                var dialog = Object.FindObjectOfType<ChooseUserNameDialogView>();
                // Waits up to 100 steps for the field to hold "Girl" before the test writes its
                // own text.
                GameRun.RunUntil(() => dialog.inputField.text == "Girl", 100);

                dialog.inputField.text = string.Empty;
                dialog.OnDoneButtonClicked();
                // Twenty steps pass before checking that the refusal left the stored name empty.
                GameRun.RunUntil(() => false, 20);
                Assert.Equal(string.Empty, player.GetState().name);
                Assert.NotNull(run.Get<IModalityManager>().GetById("GeneralDialog"));
                Assert.NotNull(Object.FindObjectOfType<ChooseUserNameDialogView>());

                dialog.inputField.text = "Anna";
                dialog.OnDoneButtonClicked();
                Assert.Equal("Anna", player.GetState().name);
                // The name step is the tutorial's last: it ends with it.
                var state = run.Get<TutorialStateModel>().GetState();
                Assert.Equal(string.Empty, state.activeTutorial);
                Assert.Equal(new[] { "ChooseName" }, state.finishedTutorials);
                run.Get<ModelSyncService>().ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                Assert.True(GameRun.RunUntil(() => (string)server.State("playerState")["name"] == "Anna", 400));
            }
        }

        /// <summary>
        /// On a later login, the first scene shows the daily gift once. One box is picked and
        /// collected, and only one diamond is credited. A second login that day neither offers the
        /// gift nor credits again, and the server ends with the same diamonds and dayIndex 1.
        /// </summary>
        [Fact]
        public void TheFirstSceneAfterLoginOffersTheGiftOnceADayAndThePickedBoxIsCreditedOnce()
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
                // The diamond count is read only after five more steps, once the panel is showing.
                GameRun.RunUntil(() => false, 5);
                int diamonds = currency.GetQuantity("Diamonds");

                var panel = Object.FindObjectOfType<DailyGiftView>();
                // Opens the box given by index 3, then waits 30 steps before Done and Collect.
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
                // RunUntil must report false: no gift panel appears within 600 steps of the
                // repeated login.
                Assert.False(GameRun.RunUntil(offered, 600));
                Assert.Equal(diamonds + 1, currency.GetQuantity("Diamonds"));
                sync.ForceImmediateSync();
                var server = run.Server.Store.Players.Single();
                // Both the server's diamonds and its dayIndex must match, within 400 steps.
                Assert.True(GameRun.RunUntil(() => (int)server.State("currencyState")["diamonds"] == diamonds + 1 && (int)server.State("dailyBonusState")["dayIndex"] == 1, 400));
            }
        }

        /// <summary>
        /// Presses Done five steps after opening the first box, before that box's one-second
        /// callback. Once the callback has run, only Collect may be shown.
        /// </summary>
        [Fact]
        public void DoneWithinASecondOfTheFirstBoxLeavesOnlyCollectAndNoPaidPickOnOffer()
        {
            using (var run = new GameRun())
            {
                var modals = run.Get<IModalityManager>();
                run.Get<TutorialStateModel>().GetState().finishedTutorials.Add("DailyGift");
                run.Get<ModelSyncService>().ForceLogin();
                Assert.True(GameRun.RunUntil(() => modals.GetById(DailyGiftView.PATH) != null, 1000));
                GameRun.RunUntil(() => false, 5);

                var panel = Object.FindObjectOfType<DailyGiftView>();
                panel.OnGiftButtonClick(3);
                GameRun.RunUntil(() => false, 5);
                panel.OnImDoneButtonClicked();
                // The opened box's one-second callback comes after Done.
                GameRun.RunUntil(() => false, 30);
                Assert.True(panel.collectButtons.CollectButtonTransform.gameObject.activeSelf);
                Assert.False(panel.collectButtons.PickMoreOrDoneButtonsTransform.gameObject.activeSelf);
            }
        }

        /// <summary>
        /// Counts points up to the panel, answers it three ways (rate, not now, not now with
        /// don't-show-again) and checks each answer's analytics event. Once don't-show-again is
        /// set, no points open it any more.
        /// </summary>
        [Fact]
        public void TheRatePanelOpensOnceThePointsAddUpItsAnswerGoesToAnalyticsAndDontShowAgainStopsIt()
        {
            using (var run = new GameRun())
            {
                var point = run.Get<RateUsSatisfactionPointSignal>();
                var modals = run.Get<IModalityManager>();
                var events = Singleton<DDNA>.Instance.Recorded;
                events.Clear();
                // Each lookup first lets five steps pass, then returns the only RateUsPanelView or
                // null, and fails if there are two.
                System.Func<RateUsPanelView> panel = () => { GameRun.RunUntil(() => false, 5); return Object.FindObjectsOfType<RateUsPanelView>().SingleOrDefault(); };
                System.Action<RateUsPanelView, string> closesWith = (view, answer) =>
                {
                    // view == null relies on a destroyed Unity object comparing equal to null. The
                    // panel must be gone and its modal closed within 100 steps.
                    Assert.True(GameRun.RunUntil(() => modals.GetById("RateUs/RateUsPanel") == null && view == null, 100));
                    Assert.Contains(answer, events.Last(e => e.Name == "rateUsPopUp").ToString());
                };

                // RateUsRequiredPoints is 10 and RateUsTimeDelta 0 minutes: nine job points ask nothing, the tenth opens one panel.
                for (int i = 0; i < 9; ++i) point.Dispatch("Job complete", false);
                Assert.Null(panel());
                point.Dispatch("Job complete", false);
                var rate = panel();
                // Opening the panel leaves the stored point count at 0.
                Assert.Equal(0, PlayerPrefs.GetValue(RateUs.Points, 0));
                var console = System.Console.Out;
                var log = new System.IO.StringWriter();
                // Console output is captured to see the URL that rating opens. The finally
                // restores the real writer even if OnRateClick throws.
                System.Console.SetOut(log);
                try { rate.OnRateClick(); }
                finally { System.Console.SetOut(console); }
                Assert.Contains("Application.OpenURL: " + VersionInfo.StoreUrl, log.ToString());
                closesWith(rate, "\"triggerReason\":\"Job complete\",\"rateUsResult\":\"rate\",\"dontShowMeAgain\":false");

                // A level up is a large point: it alone opens the panel again; a plain not now lets it come back.
                point.Dispatch("LevelUp", true);
                var levelUp = panel();
                levelUp.OnNotNowClick();
                closesWith(levelUp, "\"triggerReason\":\"LevelUp\",\"rateUsResult\":\"notNow\",\"dontShowMeAgain\":false");
                // After a plain "not now", ten more job points bring the panel back.
                for (int i = 0; i < 10; ++i) point.Dispatch("Job complete", false);
                var notNow = panel();
                // Setting isOn raises the toggle's onValueChanged, as a tap would.
                notNow.dontShowAgainToggle.isOn = true;
                notNow.OnNotNowClick();
                closesWith(notNow, "\"triggerReason\":\"Job complete\",\"rateUsResult\":\"notNow\",\"dontShowMeAgain\":true");
                Assert.True(PlayerPrefs.GetValue(RateUs.NeverShow, false));

                point.Dispatch("LevelUp", true);
                for (int i = 0; i < 10; ++i) point.Dispatch("Job complete", false);
                Assert.Null(panel());
                // Exactly three answer events exist, one for each panel that was opened; the last
                // round opened none.
                Assert.Equal(3, events.Count(e => e.Name == "rateUsPopUp"));
            }
        }

        /// <summary>
        /// Back on a scene opens the quit dialog. Back inside the dialog closes it without
        /// quitting. Quit sets QuitRequested, after which EngineLoop.Run returns and the dialog is
        /// gone.
        /// </summary>
        [Fact]
        public void BackOpensTheQuitDialogCancelClosesItAndQuitEndsTheFrameLoop()
        {
            using (var run = new GameRun())
            {
                var back = new GameObject("back").AddComponent<SceneBackButtonHandler>();
                GameRun.RunUntil(() => true, 1);
                Assert.True(back.HandleBackButtonPress());
                var dialog = Object.FindObjectOfType<QuitDialogView>();
                Assert.NotNull(dialog);
                // The title is checked after one more step rather than right after the dialog
                // appears.
                GameRun.RunUntil(() => false, 1);
                Assert.Equal("Leaving?", dialog.uiTitle.text);

                dialog.HandleBackButtonPress();
                GameRun.RunUntil(() => false, 1);
                Assert.Null(Object.FindObjectOfType<QuitDialogView>());
                // Cancelling through back must not have requested a quit.
                Assert.False(EngineLoop.QuitRequested);

                back.HandleBackButtonPress();
                Object.FindObjectOfType<QuitDialogView>().OnQuitPressed();
                Assert.True(EngineLoop.QuitRequested);
                // With a quit requested, the test expects Run to return.
                EngineLoop.Run();
                Assert.Null(Object.FindObjectOfType<QuitDialogView>());
            }
        }
    }
}
