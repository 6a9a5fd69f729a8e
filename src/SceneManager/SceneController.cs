using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.SceneManager
{
    /// <summary>
    /// One per game scene. On Start it runs the scene's load actions (ISceneLoadAction, all at
    /// once) and waits for its entries (ISceneEntry); then the scene is loaded, and the scene
    /// manager starts it (SceneStarted). Leaving, the manager runs the exits added to it, in order.
    /// Its coroutine factory and dispatcher live as long as the scene.
    /// </summary>
    public class SceneController : MonoBehaviour
    {
        private static SceneController s_current;

        private readonly List<ISceneExit> _exits = new List<ISceneExit>();
        private readonly List<ISceneLoadAction> _loadActions = new List<ISceneLoadAction>();
        private ICoroutineFactory _coroutineFactory;
        private Dispatcher _dispatcher;
        private bool _loaded;
        private bool _started;

        /// <summary>
        /// The controller of the scene that woke last; null once it is destroyed.
        /// </summary>
        public static SceneController Current
        {
            get { return s_current; }
        }

        public event Action SceneStarted = () => { };

        public string SceneName
        {
            get { return gameObject.scene.name; }
        }

        public ICoroutineFactory CoroutineFactory
        {
            get { return _coroutineFactory; }
        }

        public Dispatcher Dispatcher
        {
            get { return _dispatcher; }
        }

        internal bool IsLoaded
        {
            get { return _loaded; }
        }

        /// <summary>
        /// The mean progress of the load actions; 1 once the scene is loaded.
        /// </summary>
        internal float LoadProgress
        {
            get
            {
                if (_loaded || _loadActions.Count == 0)
                {
                    return _loaded ? 1f : 0f;
                }
                float sum = 0f;
                foreach (var action in _loadActions)
                {
                    sum += Mathf.Clamp01(action.Progress);
                }
                return sum / _loadActions.Count;
            }
        }

        public void AddExit(ISceneExit exit)
        {
            if (!_exits.Contains(exit))
            {
                _exits.Add(exit);
            }
        }

        protected virtual void Awake()
        {
            s_current = this;
            _coroutineFactory = new CoroutineFactory(this);
            _dispatcher = new Dispatcher();
        }

        protected virtual void Start()
        {
            StartCoroutine(Load());
        }

        protected virtual void Update()
        {
            _dispatcher.Execute();
        }

        protected virtual void OnDestroy()
        {
            if (s_current == this)
            {
                s_current = null;
            }
        }

        private IEnumerator Load()
        {
            var scene = gameObject.scene;
            var entries = new List<ISceneEntry>();
            foreach (var behaviour in FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.gameObject.scene != scene)
                {
                    continue;
                }
                var action = behaviour as ISceneLoadAction;
                if (action != null)
                {
                    _loadActions.Add(action);
                }
                var entry = behaviour as ISceneEntry;
                if (entry != null)
                {
                    entries.Add(entry);
                }
            }

            // The actions run side by side; each one that throws is logged and counts as ended.
            int running = 0;
            foreach (var action in _loadActions)
            {
                running++;
                StartCoroutine(RunAction(action, () => running--));
            }
            while (running > 0)
            {
                yield return null;
            }

            // Entries start their work in their own Start, which has run by the next frame.
            yield return null;
            while (!entries.TrueForAll(e => e.Done))
            {
                yield return null;
            }

            _loaded = true;
        }

        private IEnumerator RunAction(ISceneLoadAction action, Action ended)
        {
            IEnumerator routine = null;
            try
            {
                routine = action.Action();
            }
            catch (Exception e)
            {
                Logger.LogError(LoggerModules.SceneManager, "load action " + action.Name + " failed: " + e);
            }
            while (routine != null)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Logger.LogError(LoggerModules.SceneManager, "load action " + action.Name + " failed: " + e);
                    more = false;
                }
                if (!more)
                {
                    break;
                }
                yield return routine.Current;
            }
            ended();
        }

        /// <summary>
        /// Raises SceneStarted once.
        /// </summary>
        internal void Begin()
        {
            if (_started)
            {
                return;
            }
            _started = true;
            SceneStarted();
        }

        /// <summary>
        /// The exit sequences of the scene, one after another.
        /// </summary>
        internal IEnumerator RunExits()
        {
            foreach (var exit in _exits.ToArray())
            {
                var unityObject = exit as UnityEngine.Object;
                if (!ReferenceEquals(unityObject, null) && unityObject == null)
                {
                    continue;
                }
                var sequence = exit.ExitSequence;
                if (sequence == null)
                {
                    continue;
                }
                var routine = sequence();
                while (routine.MoveNext())
                {
                    yield return routine.Current;
                }
            }
        }
    }
}
