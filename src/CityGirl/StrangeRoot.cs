/*
 * Creates and owns the Strange GameContext and serves as its context view. ModuleInitializer
 * builds the context, stores it in the context property and calls BindAll. StartModule then binds
 * application services and models, then any plugins queued through RegisterContextPlugin. Next it
 * turns application and scene manager events into Strange signals, and it sends the start signal
 * last. Other modules, such as BundleFetcher, reach injected models through the GameContext
 * property.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;
using strange.extensions.mediation.api;
using strange.extensions.context.impl;
using strange.extensions.context.api;
using TabTale;
using TabTale.AssetManagement;
using TabTale.SceneManager;

namespace TabTale.CityGirl 
{
    
    public class StrangeRoot : Module, IContextView, IView 
    {
        GameContext                 _gameContext;
        /// <summary>
        /// Plugins wait in this list until StartModule binds them, and the list is then cleared. A
        /// plugin registered after that is stored but never bound by this class.
        /// </summary>
        IList<IContextPlugin>       _contextPlugins = new List<IContextPlugin>();

        public GameContext GameContext
        {
            get { return _gameContext; }
        }
        
        public StrangeRoot()
        {
        }

        protected override IEnumerator ModuleInitializer()
        {
            DebugLoadingView.SetText("++++++StrangeRoot:ModuleInitializer");
            _gameContext = new GameContext(this);
            // Storing the context in the IContextView property is what lets OnDestroy remove it
            // later.
            context = _gameContext;
            _gameContext.BindAll();
            yield return null;
        }
        
        public override void StartModule()
        {
            DebugLoadingView.SetText("+++++++StrangeRoot:StartModule");
            base.StartModule ();
            // The start signal is sent only after services, plugins and event forwarding have all
            // been set up.
            _gameContext.BindApplicationServicesAndModels ();
            foreach (var p in _contextPlugins)
                _gameContext.BindPlugin(p);

            _contextPlugins.Clear();
            HookupApplicationEvents ();       
            _gameContext.SendStartSignal ();

        }

        void HookupApplicationEvents()
        {
            var injectionBinder = _gameContext.injectionBinder;
            var appEvents = GameApplication.Instance.Events;
            // Each handler looks up its signal from the binder when the event fires instead of
            // keeping a copy. The resumed event's float is passed through unchanged.
            appEvents.Paused += () => injectionBinder.GetInstance<GamePausedSignal>().Dispatch();
            appEvents.Resumed += (t) => injectionBinder.GetInstance<GameResumedSignal>().Dispatch(t);
            appEvents.LostFocus += () => injectionBinder.GetInstance<FocusLostSignal>().Dispatch();
            appEvents.GainedFocus += () => injectionBinder.GetInstance<FocusGainedSignal>().Dispatch();
            // Each of the six scene manager events is forwarded one-to-one to a signal carrying
            // the same scene string.
            var sceneManager = _moduleContainer.ServiceResolver.Get<ISceneManager>();
            sceneManager.TransitionOutStarted += (s) => injectionBinder.GetInstance<SceneTransitionOutStartedSignal>().Dispatch(s);
            sceneManager.TransitionOutEnded += (s) => injectionBinder.GetInstance<SceneTransitionOutEndedSignal>().Dispatch(s);
            sceneManager.TransitionInStarted += (s) => injectionBinder.GetInstance<SceneTransitionInStartedSignal>().Dispatch(s);
            sceneManager.TransitionInEnded += (s) => injectionBinder.GetInstance<SceneTransitionInEndedSignal>().Dispatch(s);
            sceneManager.SceneLoadStarted += (s) => injectionBinder.GetInstance<SceneLoadStartedSignal>().Dispatch(s);
            sceneManager.SceneLoaded += (s) => injectionBinder.GetInstance<SceneLoadedSignal>().Dispatch(s);
            
        }

        public void RegisterContextPlugin(IContextPlugin plugin)
        {
            _contextPlugins.Add(plugin);
        }

        protected virtual void OnDestroy()
        {
            // Only a context created by ModuleInitializer is removed. If initialization never ran,
            // context is null and nothing happens.
            if (context != null)
                Context.firstContext.RemoveContext(context);
        }

        #region Dummy

        /// <summary>
        /// Plain auto-properties that satisfy IContextView and IView. Nothing in this class reads
        /// these three flags.
        /// </summary>
        public bool requiresContext 
		{ get; set; }
        
        public bool registeredWithContext 
		{ get; set; }
        
        public bool autoRegisterWithContext 
		{ get; set; }
        
        public IContext context 
		{ get; set; }
        #endregion
    }


    //application status signals

    public class GamePausedSignal : Signal
    {

    }

    public class GameResumedSignal : Signal<float>
    {

    }

    public class FocusGainedSignal : Signal
    {

    }

    public class FocusLostSignal : Signal
    {

    }

    //scene manager signals

    public class SceneTransitionOutStartedSignal : Signal<string> { };

    public class SceneTransitionOutEndedSignal : Signal<string> { };

    public class SceneTransitionInStartedSignal : Signal<string> { };

    public class SceneTransitionInEndedSignal : Signal<string> { };

    public class SceneRequestedSignal : Signal<string> { };

    public class SceneLoadStartedSignal : Signal<string> { };

    public class SceneLoadedSignal : Signal<string> { };

    

    
}
