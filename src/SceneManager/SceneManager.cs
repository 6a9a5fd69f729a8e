using System;
using System.Collections;
using TabTale.AssetManagement;
using TabTale.CityGirl;
using UnityEngine;

namespace TabTale.SceneManager
{
    /// <summary>
    /// The scene manager service, a component of the application object. A switch goes through
    /// the phases of SceneLoadingPhases: it waits for a switch under way, leaves the scene (the
    /// fade-out, with the scene's exits ending behind it), loads the mapped engine scene in the background, activates it,
    /// waits for the new scene's controller to load, then starts the scene and fades in. A scene
    /// loaded by others (the opening scene) is taken over when its controller has loaded.
    /// </summary>
    public class SceneManager : MonoService, ISceneManager
    {
        /// <summary>
        /// An engine scene loaded for a game scene of another name.
        /// </summary>
        [Serializable]
        public class SceneMapping
        {
            public string scene;
            public string mappedScene;
        }

        public SceneMapping[] sceneMappings = new SceneMapping[0];

        /// <summary>
        /// Seconds of each fade.
        /// </summary>
        public float fadeOutTime = 0.25f;
        public float fadeInTime = 0.25f;

        private IBundleManager _bundleManager;
        private SceneController _enteredController;
        private int _pendingSwitches;
        private bool _switching;
        private float _loadProgress = 1f;

        public event Action<string> TransitionOutStarted = s => { };
        public event Action<string> TransitionOutEnded = s => { };
        public event Action<string> TransitionInStarted = s => { };
        public event Action<string> TransitionInEnded = s => { };
        public event Action<string> SceneLoadStarted = s => { };
        public event Action<string> SceneLoaded = s => { };

        public string CurrentScene { get; private set; }

        public string PreviousScene { get; private set; }

        public bool IsCurrentSceneReady { get; set; }

        /// <summary>
        /// The progress of the switch under way, 0 to 1; 1 when none is.
        /// </summary>
        internal float LoadProgress
        {
            get { return _loadProgress; }
        }

        /// <summary>
        /// The scene the game opens with: the scene saved last, if it may be restored, else the
        /// given one.
        /// </summary>
        public static string GetOpeningScene(string defaultScene = SceneUtils.FirstSceneToLoad)
        {
            return SceneUtils.GetSavedScene() ?? defaultScene;
        }

        /// <summary>
        /// Saves the current scene as the one to open with next time (loading scenes and the
        /// party are never saved).
        /// </summary>
        public void SaveCurrentScene()
        {
            SceneUtils.SaveCurrentScene(CurrentScene);
        }

        protected override IEnumerator InitService(IServiceResolver resolver)
        {
            var baseInit = base.InitService(resolver);
            while (baseInit.MoveNext())
            {
                yield return baseInit.Current;
            }

            _bundleManager = resolver.Get<IBundleManager>();
            if (GameApplication.GameInitializer != null)
            {
                GameApplication.GameInitializer.OpeningSceneRequested += OnOpeningSceneRequested;
            }
        }

        protected virtual void OnDestroy()
        {
            if (GameApplication.GameInitializer != null)
            {
                GameApplication.GameInitializer.OpeningSceneRequested -= OnOpeningSceneRequested;
            }
        }

        public string GetMappedScene(string sceneName)
        {
            foreach (var mapping in sceneMappings)
            {
                if (mapping.scene == sceneName)
                {
                    return mapping.mappedScene;
                }
            }
            return sceneName;
        }

        private string GetSceneOfMapped(string mappedScene)
        {
            foreach (var mapping in sceneMappings)
            {
                if (mapping.mappedScene == mappedScene)
                {
                    return mapping.scene;
                }
            }
            return mappedScene;
        }

        public void FetchScene(string sceneName, Availability availability)
        {
            if (_bundleManager == null)
            {
                Logger.LogWarning(LoggerModules.SceneManager, "no bundle manager - scene " + sceneName + " is not fetched");
                return;
            }
            _bundleManager.PrepareBundle(GetMappedScene(sceneName), availability);
        }

        public void SwitchScene(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                Logger.LogError(LoggerModules.SceneManager, "SwitchScene called without a scene");
                return;
            }
            _pendingSwitches++;
            StartCoroutine(Switch(sceneName));
        }

        /// <summary>
        /// The init sequence loads the opening scene itself; this one takes it over.
        /// </summary>
        private void OnOpeningSceneRequested(string mappedScene)
        {
            string sceneName = GetSceneOfMapped(mappedScene);
            if (sceneName != CurrentScene)
            {
                PreviousScene = CurrentScene;
                CurrentScene = sceneName;
            }
            SceneLoadStarted(sceneName);
        }

        protected virtual void Update()
        {
            // A scene that came without a switch (the opening scene) starts once it has loaded.
            if (_switching || _pendingSwitches > 0)
            {
                return;
            }
            var controller = SceneController.Current;
            if (controller == null || controller == _enteredController || !controller.IsLoaded)
            {
                return;
            }
            _switching = true;
            StartCoroutine(TakeOver(controller));
        }

        private IEnumerator TakeOver(SceneController controller)
        {
            string sceneName = GetSceneOfMapped(controller.SceneName);
            if (sceneName != CurrentScene)
            {
                PreviousScene = CurrentScene;
                CurrentScene = sceneName;
            }
            var enter = Enter(controller, sceneName);
            while (enter.MoveNext())
            {
                yield return enter.Current;
            }
            _switching = false;
        }

        private IEnumerator Switch(string sceneName)
        {
            SetPhase(SceneLoadingPhases.WaitingForPendingLoads, sceneName);
            while (_switching)
            {
                yield return null;
            }
            _switching = true;
            _pendingSwitches--;
            _loadProgress = 0f;

            string leftScene = CurrentScene;
            var leftController = SceneController.Current;
            IsCurrentSceneReady = false;

            SetPhase(SceneLoadingPhases.FadeOut, sceneName);
            TransitionOutStarted(leftScene);
            // The scene's exits start with the fade-out and end behind it (an avatar zone, once
            // started, waits for the fade-out's end).
            bool exiting = leftController != null;
            if (exiting)
            {
                StartCoroutine(RunExits(leftController, () => exiting = false));
            }
            if (fadeOutTime > 0f)
            {
                yield return new WaitForSeconds(fadeOutTime);
            }
            TransitionOutEnded(leftScene);

            SetPhase(SceneLoadingPhases.HandleRemovals, sceneName);
            while (exiting)
            {
                yield return null;
            }

            PreviousScene = leftScene;
            CurrentScene = sceneName;
            SceneLoadStarted(sceneName);

            string mappedScene = GetMappedScene(sceneName);
            SetPhase(SceneLoadingPhases.BackgroundSceneLoading, mappedScene);
            AsyncOperation load = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(mappedScene);
            load.allowSceneActivation = false;
            while (load.progress < 0.9f)
            {
                _loadProgress = load.progress * 0.5f;
                yield return null;
            }

            SetPhase(SceneLoadingPhases.ActivatingScene, mappedScene);
            load.allowSceneActivation = true;
            while (!load.isDone)
            {
                yield return null;
            }
            _loadProgress = 0.5f;

            // The new scene's objects have woken; its controller (if it has one) loads from Start.
            SetPhase(SceneLoadingPhases.HandlingRequiredAssets, sceneName);
            yield return null;
            var controller = SceneController.Current;
            if (controller == leftController)
            {
                controller = null;
            }
            while (controller != null && !controller.IsLoaded)
            {
                _loadProgress = 0.5f + 0.5f * controller.LoadProgress;
                yield return null;
            }
            _loadProgress = 1f;

            var enter = Enter(controller, sceneName);
            while (enter.MoveNext())
            {
                yield return enter.Current;
            }
            _switching = false;
        }

        private static IEnumerator RunExits(SceneController controller, Action ended)
        {
            var exits = controller.RunExits();
            while (exits.MoveNext())
            {
                yield return exits.Current;
            }
            ended();
        }

        /// <summary>
        /// SceneLoaded, the scene's start, then the fade-in.
        /// </summary>
        private IEnumerator Enter(SceneController controller, string sceneName)
        {
            _enteredController = controller;
            SceneLoaded(sceneName);
            if (controller != null)
            {
                controller.Begin();
            }

            SetPhase(SceneLoadingPhases.FadeIn, sceneName);
            TransitionInStarted(sceneName);
            if (fadeInTime > 0f)
            {
                yield return new WaitForSeconds(fadeInTime);
            }
            TransitionInEnded(sceneName);
        }

        private void SetPhase(ISequencePhase phase, string sceneName)
        {
            Logger.Log(LoggerModules.SceneManager, "{0}: {1}", sceneName, string.Format(phase.Name, sceneName));
        }
    }
}
