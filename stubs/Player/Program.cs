// Stand-in for the engine's player (there is no Unity here): it makes the first scene's objects from the
// game's own classes with the field values their code expects, gives every later scene the per-scene objects
// (SceneController, SceneStrangeBridge), plays the intro animation's "NextPhase" event, and runs the frame loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using TabTale;
using TabTale.AssetManagement;
using TabTale.CityGirl;
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        /// <summary>The boot scene (TutorialStateModel counts "Init" as no game scene).</summary>
        public const string FirstScene = "Init";

        /// <summary>
        /// Settings: --persistent PATH (UNITY_PERSISTENT_DATA_PATH), --resources PATH (UNITY_RESOURCES_PATH).
        /// Input lines: "pause" / "resume" (the app going to the background and back), "quit".
        /// </summary>
        public static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--persistent")
                    Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", args[i + 1]);
                else if (args[i] == "--resources")
                    Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", args[i + 1]);
                else
                {
                    Console.Error.WriteLine("usage: Player [--persistent PATH] [--resources PATH]");
                    return 2;
                }
            }
            Console.WriteLine("player: persistent data " + Application.persistentDataPath + ", resources " + Resources.RootPath);
            Start();
            var console = new GameObject("PlayerConsole").AddComponent<PlayerConsole>();
            UnityEngine.Object.DontDestroyOnLoad(console.gameObject);
            new Thread(() => { string line; while ((line = Console.ReadLine()) != null) console.Lines.Enqueue(line.Trim()); }) { IsBackground = true }.Start();
            EngineLoop.Run();
            // The engine's player ends the process, whatever threads the game left running.
            Environment.Exit(0);
            return 0;
        }

        /// <summary>Loads the boot scene (built before its objects wake) and gives each later scene its per-scene objects.</summary>
        public static void Start()
        {
            Prefabs.RegisterAll();
            UnityEngine.SceneManagement.SceneManager.SceneBuilders[FirstScene] = scene => BuildFirstScene();
            EngineLoop.SceneCreated += scene =>
            {
                if (scene.name == FirstScene)
                    return;
                var controller = new GameObject("SceneController");
                controller.AddComponent<TabTale.SceneManager.SceneController>();
                controller.AddComponent<SceneStrangeBridge>();
            };
            UnityEngine.SceneManagement.SceneManager.LoadScene(FirstScene);
        }

        private static void BuildFirstScene()
        {
            var application = new GameObject(FrameworkResources.ApplicationResourceName);
            application.SetActive(false);
            application.AddComponent<GameApplication>();
            application.AddComponent<BundleManager>();
            application.AddComponent<AssetManager>();
            application.AddComponent<TabTale.SceneManager.SceneManager>();
            application.AddComponent<ModalityManager>();
            application.AddComponent<GeneralDialogService>().prefab = Resources.Load<GameObject>(Prefabs.GeneralDialogPath);
            application.AddComponent<BackButtonService>();
            application.AddComponent<ObjectPool>();
            application.AddComponent<GameDbInitializer>();
            application.AddComponent<BundleFetcher>().fetches = new List<BundleFetcher.FetchStep>();
            application.AddComponent<AvatarEngine>().underwear = new AvatarEngine.UndergarmentDefintion[0];
            application.GetComponent<AvatarEngine>().playerPrefab = Prefabs.PlayerAvatar;
            application.GetComponent<AvatarEngine>().localPlayerPrefab = Prefabs.LocalPlayerAvatar;
            application.AddComponent<CityGirlDeltaDNAProvider>();
            application.AddComponent<TabTale.PublishingSdk.PsdkMonetizationModule>();
            application.AddComponent<StrangeRoot>();

            var tips = new GameObject("Tips");
            var tipSelector = tips.AddComponent<RandomTipSelector>();
            tipSelector.text = tips.AddComponent<Text>();
            tipSelector.canvasGroup = tips.AddComponent<CanvasGroup>();
            tipSelector.showTime = 4f;
            tipSelector.hideTime = 0.5f;

            new GameObject("LoadingMusic").AddComponent<LoadingMusic>();
            var version = new GameObject("Version");
            version.AddComponent<Text>();
            version.AddComponent<LoadingVersionText>();

            var init = new GameObject("InitSequence").AddComponent<PassiveInitSequence>();
            init._gameApplication = application.GetComponent<GameApplication>();
            init.randomTipSelector = tipSelector;

            var girl = new GameObject("IntroGirl");
            var animator = girl.AddComponent<Animator>();
            girl.AddComponent<AudioSource>();
            var controller = girl.AddComponent<PassiveIntroGirlController>();
            controller.backgroundMusic = girl.GetComponent<AudioSource>();
            controller.animationActions = new[] { Action(girl, animator, "Action1"), Action(girl, animator, "Action2") };
            controller.fadeOutTrigger = Action(girl, animator, "FadeOut");
            girl.AddComponent<IntroAnimation>();
        }

        private static TriggerHappy Action(GameObject girl, Animator animator, string trigger)
        {
            var action = new GameObject(trigger).AddComponent<TriggerHappy>();
            action.transform.SetParent(girl.transform);
            action.animator = animator;
            action.triggers = new[] { new TriggerHappy.TimedTrigger { triggerName = trigger } };
            return action;
        }
    }

    /// <summary>
    /// The intro animation's clip events: it reaches its freezable point and sends "NextPhase" whenever the
    /// controller is not waiting for the init sequence's ack.
    /// </summary>
    public class IntroAnimation : MonoBehaviour
    {
        private static readonly MethodInfo s_onAnimationEvent =
            typeof(BaseIntroGirlController).GetMethod("OnAnimationEvent", BindingFlags.Instance | BindingFlags.NonPublic);

        private void Update()
        {
            var controller = GetComponent<PassiveIntroGirlController>();
            if (!controller.waitingForAck)
                s_onAnimationEvent.Invoke(controller, new object[] { new AnimationEvent { stringParameter = controller.allowNextPhaseEventName } });
        }
    }

    /// <summary>The console's lines as the device's messages, sent on the frame loop, which stops while paused.</summary>
    public class PlayerConsole : MonoBehaviour
    {
        public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

        private void Update()
        {
            string line;
            while (Lines.TryDequeue(out line))
            {
                if (line == "pause")
                {
                    EngineLoop.SendApplicationFocus(false);
                    EngineLoop.SendApplicationPause(true);
                    // A backgrounded app runs no frames: the loop stops here until "resume" or "quit" (or Ctrl+C).
                    while (!EngineLoop.QuitRequested && !(Lines.TryDequeue(out line) && (line == "resume" || line == "quit")))
                        Thread.Sleep(10);
                }
                if (line == "resume")
                {
                    EngineLoop.SendApplicationPause(false);
                    EngineLoop.SendApplicationFocus(true);
                }
                else if (line == "quit")
                    Application.Quit();
            }
        }
    }
}
