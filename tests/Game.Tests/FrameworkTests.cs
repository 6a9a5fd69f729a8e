/*
 * Tests for the framework layer: the application's init sequence, pause and focus events,
 * cross-thread posting, wait tasks, per-module logging, the DataElement JSON model and the session
 * type. The init test drives GameApplication's phase sequence through a custom initializer.
 * Services and modules write their steps into one static list, and the initializer adds "ack"
 * after each phase, so the list shows the order. Other tests set the static logger provider and
 * clear it again when they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using TabTale;
using TabTale.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// Static because services and modules are made by AddComponent and cannot be handed a
        /// list. The constructor clears it before each test.
        /// </summary>
        static readonly List<string> s_steps = new List<string>();

        public FrameworkTests()
        {
            Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", Path.Combine(GameRun.RepoRoot(), "src", "Resources"));
            // A new directory name per test instance keeps stored prefs from leaking between
            // tests; the session-type test depends on starting with nothing stored.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N")));
            EngineLoop.Reset();
            s_steps.Clear();
        }


        class RecordingService : MonoService
        {
            public string label;

            protected override IEnumerator InitService(IServiceResolver resolver)
            {
                // The step is recorded only after the base init and a half-second wait. Each
                // service therefore finishes only as the frame clock passes that time.
                yield return base.InitService(resolver);
                yield return new WaitForSeconds(0.5f);
                s_steps.Add("service " + label);
            }
        }

        class RecordingModule : Module
        {
            public string label;

            protected override IEnumerator ModuleInitializer()
            {
                yield return new WaitForSeconds(0.3f);
                // Records whether the resolver handed the module a RecordingService, which shows
                // that services were ready before modules initialised.
                s_steps.Add("init " + label + (_serviceResolver.Get<RecordingService>() != null ? "" : " without services"));
            }

            public override void StartModule()
            {
                s_steps.Add("start " + label);
            }
        }

        /// <summary>The walk of PassiveInitSequence.Init: activate, CreateOrGet, then the blocker loop.</summary>
        class WalkingInitializer : BaseGameInitializer
        {
            public GameApplication app;
            public readonly List<string> blockers = new List<string>();

            protected override IEnumerator Init()
            {
                // The application object was made inactive, so its components do nothing until
                // this point.
                app.gameObject.SetActive(true);
                app = GameApplication.CreateOrGet();
                IEnumerator sequence = app.Init(false);
                // FindNextBlocker steps the sequence until it stops at a phase. A non-null Current
                // is that phase, which is named, run to its end with its yields passed on, then
                // acknowledged.
                IEnumerator blocker = FindNextBlocker(sequence);
                while (blocker.MoveNext())
                {
                    if (blocker.Current != null)
                    {
                        blockers.Add(((ISequencePhase)blocker.Current).Name);
                        IEnumerator phase = RunPhase(sequence);
                        while (phase.MoveNext())
                            yield return phase.Current;
                        s_steps.Add("ack");
                    }
                    // One frame passes between phases, and also when the blocker yields null.
                    yield return null;
                    blocker = FindNextBlocker(sequence);
                }
                // Set only after the blocker enumerator runs out, which is what RunUntil waits
                // for.
                _done = true;
            }
        }

        static GameApplication MakeApplication()
        {
            var go = new GameObject("TabTale_Application");
            // Inactive so that nothing starts before the initializer activates it.
            go.SetActive(false);
            var app = go.AddComponent<GameApplication>();
            // One service and one module sit on the root and another pair on a child. The expected
            // order puts all services before all modules, and root before child within each.
            go.AddComponent<RecordingService>().label = "A";
            go.AddComponent<RecordingModule>().label = "M1";
            var child = new GameObject("Child");
            child.transform.SetParent(go.transform);
            child.AddComponent<RecordingService>().label = "B";
            child.AddComponent<RecordingModule>().label = "M2";
            return app;
        }

        [Fact]
        public void InitWalkedAsThePassiveSequenceInitialisesServicesThenModulesThenStartsThem()
        {
            var initializer = new GameObject("Init").AddComponent<WalkingInitializer>();
            initializer.app = MakeApplication();

            Assert.True(GameRun.RunUntil(() => initializer.Done));
            Assert.Equal(new[] { "InitServices", "InitModules", "StartModules" }, initializer.blockers);
            // Each phase's steps end with "ack": services, then module inits, then module starts.
            Assert.Equal(new[] { "service A", "service B", "ack", "init M1", "init M2", "ack", "start M1", "start M2", "ack" }, s_steps);
            Assert.Same(initializer.app, GameApplication.Instance);
            Assert.Same(initializer, GameApplication.GameInitializer);
        }

        [Fact]
        public void PauseAndFocusMessagesRaiseTheApplicationEvents()
        {
            var app = new GameObject("App").AddComponent<GameApplication>();
            var events = new List<string>();
            app.Events.Paused += () => events.Add("paused");
            app.Events.Resumed += seconds => events.Add("resumed");
            app.Events.LostFocus += () => events.Add("lost focus");
            app.Events.GainedFocus += () => events.Add("gained focus");

            // A resume with no pause before it raises nothing, so "resumed" shows up only once.
            EngineLoop.SendApplicationPause(false);
            EngineLoop.SendApplicationFocus(false);
            EngineLoop.SendApplicationPause(true);
            EngineLoop.SendApplicationPause(false);
            EngineLoop.SendApplicationFocus(true);

            Assert.Equal(new[] { "lost focus", "paused", "resumed", "gained focus" }, events);
        }

        [Fact]
        public void PostedActionsAndLogsFromOtherThreadsRunOnTheFrameLoop()
        {
            var app = new GameObject("App").AddComponent<GameApplication>();
            int loopThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
            int ranOn = -1;
            var provider = new CapturingProvider();
            TabTale.Logger.Provider = provider;
            try
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    app.Dispatcher.Post(() => ranOn = System.Threading.Thread.CurrentThread.ManagedThreadId, 1);
                    app.PostLogError(LoggerModules.Threading, "from a worker");
                }).Wait();
                Assert.Equal(-1, ranOn);

                // The frame runs on the test thread, so the action runs there too.
                EngineLoop.Frame(0.1f);

                Assert.Equal(loopThread, ranOn);
                Assert.Contains("Threading: from a worker", provider.lines);
            }
            finally
            {
                // The provider is static, so it is cleared even when an assert fails.
                TabTale.Logger.Provider = null;
            }
        }

        [Fact]
        public void AWaitTaskHandledInPlaceTellsItsSubscribersOnce()
        {
            var task = new WaitTask(null, 0.5f, 2);
            int done = 0;
            task.Done += ending => done++;

            // Handling the task ends it in place and raises Done once.
            Assert.Equal(TaskEnding.Done, task.Handle());
            Assert.Equal(TaskState.Done, task.State);
            Assert.Equal(1, done);
        }

        class CapturingProvider : ILoggerProvider
        {
            public readonly List<string> lines = new List<string>();

            /// <summary>
            /// The level is dropped: only the module name and the message are recorded.
            /// </summary>
            public void Write(int level, string module, string message)
            {
                lines.Add(module + ": " + message);
            }
        }

        [Fact]
        public void LoggerPrintsOnlyWhatTheModuleLevelAllows()
        {
            var provider = new CapturingProvider();
            TabTale.Logger.Provider = provider;
            try
            {
                // Quiet at 200 prints the warning but neither the info nor the debug line; Verbose
                // at 500 prints debug, and format arguments are filled in.
                int quiet = TabTale.Logger.RegisterModule("FrameworkTests.Quiet", 200);
                int verbose = TabTale.Logger.RegisterModule("FrameworkTests.Verbose", 500);

                TabTale.Logger.LogWarning(quiet, "warning");
                TabTale.Logger.Log(quiet, "info");
                TabTale.Logger.Write(quiet, TabTale.Logger.Debug, "debug");
                TabTale.Logger.Write(verbose, TabTale.Logger.Debug, "debug");
                TabTale.Logger.Log(verbose, "{0} {1}", "formatted", 2);

                Assert.Equal(new[] { "FrameworkTests.Quiet: warning", "FrameworkTests.Verbose: debug", "FrameworkTests.Verbose: formatted 2" }, provider.lines);
            }
            finally
            {
                TabTale.Logger.Provider = null;
            }
        }

        [Fact]
        public void DataElementReadsMissingPiecesAsNullAndRoundTrips()
        {
            DataElement data = DataElement.Parse("{\"a\": {\"b\": [1, \"two\", true, null]}, \"n\": -2.5e1}");

            // A missing key yields an element that reads as null rather than a C# null, so
            // indexing can go on deeper.
            Assert.True(data["missing"]["deeper"].IsNull);
            Assert.Null(data["missing"] as DataPrimitve);
            // An object element cast to string gives null.
            Assert.Null((string)data["a"]);
            Assert.Equal(-25f, (float)data["n"]);
            var items = new List<string>();
            foreach (DataElement item in data["a"]["b"])
                items.Add(item.IsNull ? "null" : (string)item);
            Assert.Equal(new[] { "1", "two", "true", "null" }, items);
            // The round trip keeps the number's text "-2.5e1" and drops the whitespace.
            Assert.Equal("{\"a\":{\"b\":[1,\"two\",true,null]},\"n\":-2.5e1}", DataElement.Parse(data.ToString()).ToString());
            // Malformed input parses to null rather than throwing.
            Assert.Null(DataElement.Parse("{\"a\": }"));
        }

        [Fact]
        public void SessionTypeComesFromTheStoredAndShippedBuildIds()
        {
            // Each initializer takes its session type when it is added, from what is stored at
            // that moment. Nothing is stored yet, so this is a first session. A stored stamp equal
            // to the shipped one means Normal, and a different buildId means Update.
            var first = new GameObject("First").AddComponent<BaseGameInitializer>();
            TabTale.PlayerPrefs.SetValue(PlayerPrefsKeys.LastSessionVersion, GameApplication.ReadFrameworkConfiguration(Configurations.BuildStamp));
            var same = new GameObject("Same").AddComponent<BaseGameInitializer>();
            TabTale.PlayerPrefs.SetValue(PlayerPrefsKeys.LastSessionVersion, DataElement.Parse("{\"buildId\": \"older\"}"));
            var update = new GameObject("Update").AddComponent<BaseGameInitializer>();

            Assert.Equal(SessionType.FirstOnDevice, first.SessionType);
            Assert.Equal(SessionType.Normal, same.SessionType);
            Assert.Equal(SessionType.Update, update.SessionType);
        }
    }
}
