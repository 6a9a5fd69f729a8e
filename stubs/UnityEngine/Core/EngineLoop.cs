// Stand-in for Unity's player loop: the host program (or a test) drives frames, pause/focus and quit from outside.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Raised when a scene has been created by a load, before its objects get Awake/OnEnable.</summary>
        public static event Action<Scene> SceneCreated;

        /// <summary>True once Application.Quit was called: Run returns.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>One frame: time advances, scene loads, Start, Update, Invoke, coroutines, LateUpdate, cameras render, end of frame, destroys.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            SceneManager.Update();
            Engine.RunStarts();
            Engine.Broadcast("Update", true);
            Scheduler.RunInvokes();
            Scheduler.RunCoroutines();
            Engine.Broadcast("LateUpdate", true);
            Camera.RenderEnabled();
            Scheduler.RunEndOfFrame();
            Engine.FlushDestroys();
        }

        /// <summary>
        /// Runs frames in real time (Application.targetFrameRate, else 60 a second) until Application.Quit; then, as the
        /// player quits: OnApplicationQuit, every object destroyed (OnDisable/OnDestroy), PlayerPrefs written.
        /// Ctrl+C asks for the same quit.
        /// </summary>
        public static void Run()
        {
            ConsoleCancelEventHandler interrupt = (sender, args) =>
            {
                args.Cancel = true;
                QuitRequested = true;
            };
            Console.CancelKeyPress += interrupt;
            try
            {
                RunFrames();
            }
            finally
            {
                Console.CancelKeyPress -= interrupt;
            }
            Engine.Broadcast("OnApplicationQuit", false);
            Engine.DestroyAll();
            PlayerPrefs.Save();
        }

        private static void RunFrames()
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!QuitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                Frame((float)(now - last));
                last = now;
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                double wait = 1.0 / fps - (clock.Elapsed.TotalSeconds - now);
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        public static void SendApplicationPause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", typeof(bool), paused);
            if (paused)
                PlayerPrefs.Save();
        }

        public static void SendApplicationFocus(bool focused)
        {
            Engine.Broadcast("OnApplicationFocus", typeof(bool), focused);
        }

        /// <summary>OnApplicationQuit to every script, then PlayerPrefs are written (objects stay; Run also destroys them).</summary>
        public static void SendApplicationQuit()
        {
            Engine.Broadcast("OnApplicationQuit", false);
            PlayerPrefs.Save();
        }

        /// <summary>Forgets every object (no messages), scene, coroutine, scene builder and the clock: a clean start for a test.</summary>
        public static void Reset()
        {
            Scheduler.Clear();
            Engine.Clear();
            SceneManager.Reset();
            Time.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            SceneCreated = null;
            QuitRequested = false;
        }

        /// <summary>
        /// While the returned scope is open, new GameObjects are assets (like prefabs): outside every scene, never
        /// active, found by no Find, sent no message; Instantiate makes live copies of them.
        /// </summary>
        public static IDisposable BuildingAssets()
        {
            Engine.s_assetDepth++;
            return new AssetScope();
        }

        private sealed class AssetScope : IDisposable
        {
            private bool m_closed;

            public void Dispose()
            {
                if (m_closed)
                    return;
                m_closed = true;
                Engine.s_assetDepth--;
            }
        }

        internal static void RaiseSceneCreated(Scene scene)
        {
            var handler = SceneCreated;
            if (handler != null)
                handler(scene);
        }
    }
}
