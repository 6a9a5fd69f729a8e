/*
 * Tests the scene manager's switch order, the modality manager's queueing and stacking of dialogs,
 * and the object pool, with frames advanced through EngineLoop. Every test builds its own manager
 * on a DontDestroyOnLoad object; the constructor resets the engine loop, clears the shared Log and
 * registers builders for Home and Map. The manager's events, each scene controller's start,
 * SlowLoad and Exit all append to Log, so an assertion on Log checks the order they ran in. Exit
 * and SlowLoad show where a scene's exit sequences and load actions fall within a switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.SceneManager;
using UnityEngine;
using Xunit;
using EngineScenes = UnityEngine.SceneManagement.SceneManager;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>Scene switching, modal stacking and the object pool, under the engine stand-in.</summary>
    [Collection("Engine")]
    public class SceneTests : IDisposable
    {
        /// <summary>
        /// Static so the nested components and event handlers can write to it; the constructor
        /// clears it, as xUnit builds a new instance per test.
        /// </summary>
        static readonly List<string> Log = new List<string>();

        /// <summary>A load action that takes three frames.</summary>
        public class SlowLoad : MonoBehaviour, ISceneLoadAction
        {
            float _progress;
            public Func<IEnumerator> Action { get { return Run; } }
            public float Progress { get { return _progress; } }
            public string Name { get { return "slow"; } }

            IEnumerator Run()
            {
                // A frame passes before each step, so Progress reads 1/3, 2/3 and then 1 over
                // three frames before the log entry.
                for (int i = 1; i <= 3; i++)
                {
                    yield return null;
                    _progress = i / 3f;
                }
                Log.Add("action done");
            }
        }

        public class Exit : MonoBehaviour, ISceneExit
        {
            public Func<IEnumerator> ExitSequence { get { return Run; } }
            /// <summary>
            /// Registers with the current scene controller on Start, making its sequence part of
            /// leaving the scene.
            /// </summary>
            void Start() { SceneController.Current.AddExit(this); }

            // Like an avatar zone, it waits for the fade-out to end.
            IEnumerator Run()
            {
                // Waits a frame at a time until this scene's fade-out is logged as ended, which
                // places the exit after out ended in the log.
                while (!Log.Contains("out ended " + gameObject.scene.name))
                    yield return null;
                Log.Add("exit " + gameObject.scene.name);
            }
        }

        public SceneTests()
        {
            EngineLoop.Reset();
            Log.Clear();
            // Each builder makes the scene's content when the engine loads that name: Home gets an
            // Exit, Map a SlowLoad.
            EngineScenes.SceneBuilders["Home"] = s => BuildScene(typeof(Exit));
            EngineScenes.SceneBuilders["Map"] = s => BuildScene(typeof(SlowLoad));
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        static void BuildScene(Type extra)
        {
            var go = new GameObject("Scene", typeof(SceneController), extra);
            var controller = go.GetComponent<SceneController>();
            // The log uses the controller's own SceneName, so the test checks the name it reports.
            controller.SceneStarted += () => Log.Add("started " + controller.SceneName);
        }

        static TabTale.SceneManager.SceneManager NewSceneManager()
        {
            var go = new GameObject("Application");
            // Keeps the manager alive across scene loads.
            Object.DontDestroyOnLoad(go);
            var manager = go.AddComponent<TabTale.SceneManager.SceneManager>();
            manager.TransitionOutStarted += s => Log.Add("out started " + s);
            manager.TransitionOutEnded += s => Log.Add("out ended " + s);
            manager.SceneLoadStarted += s => Log.Add("load started " + s);
            manager.SceneLoaded += s => Log.Add("loaded " + s);
            manager.TransitionInStarted += s => Log.Add("in started " + s);
            manager.TransitionInEnded += s => Log.Add("in ended " + s);
            return manager;
        }

        [Fact]
        public void SwitchScene_RaisesTransitionAndLoadEventsInOrder()
        {
            ISceneManager manager = NewSceneManager();
            manager.SwitchScene("Home");
            // Home is reached and the log cleared first, so only the Home to Map switch is
            // compared.
            Assert.True(GameRun.RunUntil(() => Log.Contains("in ended Home")));
            Log.Clear();

            manager.SwitchScene("Map");
            Assert.True(GameRun.RunUntil(() => Log.Contains("in ended Map")));

            // Home fades out and exits, Map loads with its slow action, then starts and fades in.
            Assert.Equal(new[]
            {
                "out started Home", "out ended Home", "exit Home", "load started Map",
                "action done", "loaded Map", "started Map", "in started Map", "in ended Map"
            }, Log);
            Assert.Equal("Map", manager.CurrentScene);
            Assert.Equal("Home", manager.PreviousScene);
            Assert.Equal("Map", SceneController.Current.SceneName);
        }

        [Fact]
        public void SwitchScene_AskedDuringASwitch_WaitsForIt()
        {
            ISceneManager manager = NewSceneManager();
            manager.SwitchScene("Home");
            // One frame only, so the Home switch is still running when Map is asked for.
            EngineLoop.Frame(0.1f);
            manager.SwitchScene("Map");
            Assert.True(GameRun.RunUntil(() => Log.Contains("in ended Map")));

            // Map's switch begins only after Home has faded in; the log is printed on failure.
            Assert.True(Log.IndexOf("in ended Home") < Log.IndexOf("out started Home"), string.Join(" | ", Log));
            Assert.Equal("Home", manager.PreviousScene);
        }

        [Fact]
        public void SceneLoadedByOthers_IsTakenOverOnceLoaded()
        {
            ISceneManager manager = NewSceneManager();
            // Loaded through the engine directly, so the log starts at Map's load action with no
            // out or load-started entries.
            EngineScenes.LoadSceneAsync("Map");
            Assert.True(GameRun.RunUntil(() => Log.Contains("in ended Map")));

            Assert.Equal(new[] { "action done", "loaded Map", "started Map", "in started Map", "in ended Map" }, Log);
            Assert.Equal("Map", manager.CurrentScene);
        }

        static ModalityManager NewModalityManager()
        {
            var go = new GameObject("Application");
            Object.DontDestroyOnLoad(go);
            return go.AddComponent<ModalityManager>();
        }

        [Fact]
        public void Modal_NotOverriding_WaitsUntilTheOpenOneCloses()
        {
            var modals = NewModalityManager();
            var first = new AppModalHandle("Dialogs/First");
            var second = new AppModalHandle<string>("Dialogs/Second", "data");
            first.CloseCompleteEvent += h => Log.Add("closed " + h.Id);

            // The second argument is overriding: the first opens at once, the second waits behind
            // it.
            modals.Add(first, true);
            modals.Add(second, false);
            EngineLoop.Frame(0.1f);
            Assert.NotNull(first.View);
            Assert.Null(second.View);
            // A waiting modal is found by id though it has no view yet.
            Assert.Same(second, modals.GetById("Dialogs/Second"));

            first.Close();
            Assert.True(GameRun.RunUntil(() => second.View != null));
            Assert.Equal(new[] { "closed Dialogs/First" }, Log);
            Assert.Null(modals.GetById("Dialogs/First"));
            Assert.True(modals.IsOpen);

            second.Close();
            Assert.True(GameRun.RunUntil(() => !modals.IsOpen));
        }

        [Fact]
        public void Modal_Overriding_OpensOnTopAndWaitingOneCanBeDropped()
        {
            var modals = NewModalityManager();
            var bottom = new AppModalHandle("Dialogs/Bottom");
            var top = new AppModalHandle("Dialogs/Top");
            var waiting = new AppModalHandle("Dialogs/Waiting");
            waiting.CloseCompleteEvent += h => Log.Add("dropped " + h.Id);

            modals.Add(bottom, true);
            modals.Add(waiting, false);
            // An overriding modal opens over the open one at once, and bottom keeps its view.
            modals.Add(top, true);
            Assert.NotNull(top.View);
            Assert.NotNull(bottom.View);

            // A modal closed while still waiting completes its close at once, with no frame
            // needed, and leaves the registry.
            waiting.Close();
            Assert.Equal(new[] { "dropped Dialogs/Waiting" }, Log);
            Assert.Null(modals.GetById("Dialogs/Waiting"));

            top.Close();
            Assert.True(GameRun.RunUntil(() => top.View == null));
            Assert.True(modals.IsOpen);
            Assert.NotNull(bottom.View);
        }

        public class Receiver : MonoBehaviour, IModalDataReciver<string>
        {
            public string data;
            public void SetData(string value) { data = value; }
        }

        [Fact]
        public void Modal_DataReachesTheDialogsReceivers()
        {
            // The prefab is registered inside the asset-building scope so it can be loaded by
            // path.
            using (EngineLoop.BuildingAssets())
            {
                var prefab = new GameObject("WithData", typeof(Receiver));
                Resources.Register("Dialogs/WithData", prefab);
            }
            var modals = NewModalityManager();
            var handle = new AppModalHandle<string>("Dialogs/WithData", "first");

            // The view exists right after Add, with the handle's data already delivered to the
            // receiver.
            modals.Add(handle, true);
            var receiver = handle.View.GetComponent<Receiver>();
            Assert.Equal("first", receiver.data);

            // SetData on the open handle reaches the same receiver again.
            handle.SetData("second");
            Assert.Equal("second", receiver.data);
        }

        [Fact]
        public void ObjectPool_ReusesReleasedInstances()
        {
            var go = new GameObject("Application");
            Object.DontDestroyOnLoad(go);
            var pool = go.AddComponent<ObjectPool>();

            pool.AddToPool("Rewards/Pickup", 1);
            Assert.True(pool.IsInPool("Rewards/Pickup"));
            // Two allocations give two different objects, both active.
            var first = pool.Allocate("Rewards/Pickup");
            var second = pool.Allocate("Rewards/Pickup");
            Assert.NotSame(first, second);
            Assert.True(first.activeSelf);

            // Release deactivates the object, and the next allocation returns that same object.
            pool.Release(first);
            Assert.False(first.activeSelf);
            Assert.Same(first, pool.Allocate("Rewards/Pickup"));

            // Once the path is removed, a released object is destroyed; Unity destroys at frame
            // end, so a frame passes before second == null, which uses Unity's null comparison for
            // destroyed objects.
            pool.RemoveFromPool("Rewards/Pickup");
            pool.Release(second);
            EngineLoop.Frame(0.1f);
            Assert.True(second == null);
            Assert.False(pool.IsInPool("Rewards/Pickup"));
        }
    }
}
