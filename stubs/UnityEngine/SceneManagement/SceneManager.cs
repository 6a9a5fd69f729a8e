// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by code (no scene files), loaded single or additive.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        private static int s_nextHandle;
        internal readonly int handle = ++s_nextHandle;
        internal string name;
        internal int buildIndex;
    }

    public struct Scene
    {
        private readonly SceneData m_data;

        internal Scene(SceneData data) { m_data = data; }

        public string name { get { return m_data == null ? null : m_data.name; } }

        public static bool operator ==(Scene a, Scene b) { return a.m_data == b.m_data; }

        public static bool operator !=(Scene a, Scene b) { return a.m_data != b.m_data; }

        public override bool Equals(object other) { return other is Scene && this == (Scene)other; }

        public override int GetHashCode() { return m_data == null ? 0 : m_data.handle; }
    }

    public static class SceneManager
    {
        private sealed class LoadRequest
        {
            internal string name;
            internal LoadSceneMode mode;
            internal AsyncOperation operation;
        }

        private static readonly List<SceneData> s_loaded = new List<SceneData>();
        private static readonly List<LoadRequest> s_requests = new List<LoadRequest>();
        private static SceneData s_active;
        private static SceneData s_building;
        private static SceneData s_keep;

        /// <summary>Scene names in build order: a scene's buildIndex is its place here (names loaded but not listed are added).</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        /// <summary>Fills a scene by name when it is created, before its objects get Awake (there are no scene files).</summary>
        public static readonly Dictionary<string, Action<Scene>> SceneBuilders = new Dictionary<string, Action<Scene>>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            s_loaded.Clear();
            s_requests.Clear();
            BuildScenes.Clear();
            SceneBuilders.Clear();
            sceneLoaded = null;
            s_building = null;
            s_keep = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 };
            s_active = new SceneData { name = string.Empty, buildIndex = -1 };
            s_loaded.Add(s_active);
        }

        internal static SceneData SceneForNewObjects { get { return s_building ?? s_active; } }

        public static Scene GetActiveScene() { return new Scene(s_active); }

        // Loads at the start of the next frame, as Unity does.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_requests.Insert(CountImmediate(), new LoadRequest { name = sceneName, mode = mode });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var request = new LoadRequest { name = sceneName, mode = mode, operation = new AsyncOperation() };
            s_requests.Add(request);
            return request.operation;
        }

        private static int CountImmediate()
        {
            int n = 0;
            while (n < s_requests.Count && s_requests[n].operation == null)
                n++;
            return n;
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target is Component ? ((Component)target).m_go : null);
            if (go == null)
                return;
            if ((object)go.m_transform.m_parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            Engine.MoveToScene(go, s_keep);
        }

        // Called by EngineLoop at the start of each frame: pending loads; an async one waits at 0.9 while activation is held.
        internal static void Update()
        {
            while (s_requests.Count > 0 && s_requests[0].operation == null)
            {
                var request = s_requests[0];
                s_requests.RemoveAt(0);
                LoadNow(request.name, request.mode);
            }
            if (s_requests.Count == 0)
                return;
            var head = s_requests[0];
            var op = head.operation;
            // Progress rises a fixed 0.3 per Update (0.3, 0.6, 0.9), so an async load activates on
            // its fourth Update at the earliest. In Unity, progress follows the real load.
            if (op.progress < 0.9f)
            {
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                return;
            }
            if (!op.allowSceneActivation)
                return;
            s_requests.RemoveAt(0);
            LoadNow(head.name, head.mode);
            op.progress = 1f;
            op.isDone = true;
        }

        private static int BuildIndexOf(string name)
        {
            // A name missing from BuildScenes is appended and then loads. Unity instead logs an
            // error and loads nothing for a scene not in the build settings.
            int index = BuildScenes.IndexOf(name);
            if (index < 0)
            {
                BuildScenes.Add(name);
                index = BuildScenes.Count - 1;
            }
            return index;
        }

        private static void LoadNow(string name, LoadSceneMode mode)
        {
            var scene = new SceneData { name = name, buildIndex = BuildIndexOf(name) };
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in new List<GameObject>(Engine.LiveGameObjects()))
                {
                    if (go.m_scene != s_keep && (object)go.m_transform.m_parent == null)
                        Engine.DestroyNow(go);
                }
                s_loaded.Clear();
                s_active = scene;
            }
            s_loaded.Add(scene);

            s_building = scene;
            Engine.BeginDefer();
            try
            {
                Action<Scene> builder;
                if (SceneBuilders.TryGetValue(name, out builder))
                    builder(new Scene(scene));
                EngineLoop.RaiseSceneCreated(new Scene(scene));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_building = null;
                Engine.EndDefer();
            }

            if (sceneLoaded != null)
            {
                foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        handler(new Scene(scene), mode);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            Engine.Broadcast("OnLevelWasLoaded", typeof(int), scene.buildIndex);
        }
    }
}
