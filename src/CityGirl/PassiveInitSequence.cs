using System.Collections;
using System.Collections.Generic;
using TabTale.CityGirl;
using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// this class controls in "dumb" manner  the sequence of the passive mode
	/// the passive init sequence is a mods of the init sequence-  to accomodate
	/// specific settings
	/// </summary>
	public class PassiveInitSequence : BaseGameInitializer
	{
		public GameApplication _gameApplication;
		// when the animation is at the position where we can unfreez it,
		// then the ack is set to true
		[ReadOnly]
		public bool ack = false;

		[ReadOnly]
		public bool waitingForAck = false;

        /// <summary>
        /// a referene to the randomTipSelector
        /// </summary>
        public RandomTipSelector randomTipSelector;

        public float gracePeriodForTipBubble = 0.2f;

        /// <summary>
        /// can we skip the animation? in this case - no - since we can't
        /// use the InitGirlController - we are the opening girl
        /// </summary>
        public override bool SkipEnabled { get { return false; } }

        /// <summary>
        /// This function is called by the initGirlController 
        /// NOTE: SkipEnabled should be false in current logic
        /// since in PASSIVE we want to be the animation, and not rely
        /// on another animation.
        /// </summary>
        public override IEnumerator SignalContinue()
        {
            // A second signal while one is pending returns at once, without waiting for its own
            // ack.
            if (waitingForAck)
            {
                // we don't want to support multiple signlaings simultaniously - there should be only one.
                // this is probably a bug in the initgirl controller, but this is here to protect us from making it worse
                Logger.LogWarning(LoggerModules.InitSequence, "SignalContinue received while still waiting for an ack - will be ignored");
                yield break;
            }
            DebugLoadingView.SetText("========SignalContinue received");

            ack = false;
            // we unleash the pression of the break point
			waitingForAck = true;

            // Only Init sets ack to true, one frame after each blocking phase ends, so this
            // returns only once a phase has finished.
            while (ack == false)
            {
                // note - this might be a bit a racing condition with other threads, but without an implied pair of arbitration flags
                // the other token sid is that IF we reurn from here, it means the ack is true (no other places to reset it)
                yield return null;
            }
          
			waitingForAck = false;
            DebugLoadingView.SetText("=========SignalContinue done waiting for ack");
		}

        /// <summary>
        /// Skipping is not allowed
        /// </summary>
        public override void Skip()
        {
            Logger.LogError(LoggerModules.InitSequence, "skip is not allowed in the PassiveInitSequence");
        }

		private IEnumerator RunInit()
		{
            // give a frame to recover
            yield return null;
            DebugLoadingView.SetText("RunInit");

            // note that here we give false (not automode) for InitAppModules, to let the state machine halt in wait cycles 
            IEnumerator initSequence = _gameApplication.Init(false);

            while (initSequence.MoveNext())
            {
                yield return initSequence.Current;
            }
        }

		private IEnumerator WaitForBreak()
        {
            // wait until the request to unfreeze 
            while (!waitingForAck)
            {
                yield return null;
            }
        }

		private IEnumerator CreateGameApplicationObject()
        {
			var initPhase = new GameApplication.SequencePhase(0, "CreateGameApplication", BackgroundActivityLevel.Blocking);
			yield return initPhase;

            DebugLoadingView.SetText("GameApplication creation start");
            _gameApplication.gameObject.SetActive(true);
            // CreateOrGet replaces the field, so the object activated above may not be the one
            // kept and used later.
            _gameApplication = GameApplication.CreateOrGet();
            DontDestroyOnLoad(_gameApplication);

            DebugLoadingView.SetText("GameApplication creation ends");

            yield return initPhase;
        }

        protected override void Awake()
        {
            base.Awake();
            // turn off sleep while in tis mode. we have no control when the animation ends
            UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }


        protected override IEnumerator Init()
        {
            SetQuality();

            yield return null; // give a frame to recover            
            DebugLoadingView.SetText("Init");

            randomTipSelector.StartShowingTips();

            // Gives the tip bubble time to appear before the blocking application setup begins.
            yield return new WaitForSeconds(gracePeriodForTipBubble);

            IEnumerator ga = CreateGameApplicationObject();
			while (ga.MoveNext())
			{
				yield return ga.Current;
			}

            IEnumerator initSequence = RunInit();
            // Each pass runs the init sequence up to its next blocking phase; a null current value
            // means a non-blocking step, so it only waits a frame.
            IEnumerator blocker = FindNextBlocker(initSequence);
            while (blocker.MoveNext())
			{				
				if (blocker.Current != null)
				{					
					ISequencePhase phase = (ISequencePhase)blocker.Current;
                    DebugLoadingView.SetText("---> found blocking phase: " + phase.Name);

					IEnumerator runPhase = RunPhase(initSequence);

                    while (runPhase.MoveNext())
                    {
                        yield return runPhase.Current;
                    }

                    DebugLoadingView.SetText("---> blocking phase done: " + phase.Name);
					// wait a frame before setting this to true to make sure any concurrent
					// patterns that wait for the beginning of a wait are also satisifed
					ack = true;
					yield return null;
					// we have to wait a frame to let the potential receivers of this message to process
					ack = false;
				}
				else
				{
					yield return null; // give a frame to recover
				}
				blocker = FindNextBlocker(initSequence);
			}

			string openingScene = GetOpeningScene();
            

            DebugLoadingView.SetText("starting load first scene " + openingScene + " in background");

			string mappedOpeningScene = _gameApplication.SceneManager.GetMappedScene(openingScene);

            DebugLoadingView.SetExtraLoadingInfo("Loading " + mappedOpeningScene);

            InvokeOpeningSceneRequested(mappedOpeningScene);

			yield return null;

			// activate the actual first scene
			AsyncOperation additiveLoadOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(mappedOpeningScene);
			additiveLoadOperation.priority = int.MaxValue; // allow it to eat as much CPU as it can
			// Holds activation so the scene loads in the background until PreOpeningScene
			// listeners have run at the watermark.
			additiveLoadOperation.allowSceneActivation = false;

			// With allowSceneActivation false Unity stops progress at 0.9, so a watermark above
			// that would never be reached.
			while (additiveLoadOperation.progress < this.additiveWatermark)
			{
				// give a cycle for the loading to happen
				yield return null;
			}

			DebugLoadingView.SetText("reached watermark level " + additiveWatermark);

			InvokePreOpeningScene();

			DebugLoadingView.SetText("allowing scene to activate");

			additiveLoadOperation.allowSceneActivation = true;
			yield return additiveLoadOperation;

			DebugLoadingView.SetText("InitSequence_ActivateFirstScene");
			InvokePostOpeningScene();

			DebugLoadingView.SetText("done - ready to go");

            HandleSplashScreenRemovals();

            DebugLoadingView.SetExtraLoadingInfo("Loading _Home done");

			_done = true;
		}

		private string GetOpeningScene()
        {
            // Figure out the scene to load
            StrangeRoot strangeRoot = _gameApplication.ModuleContainer.Get<StrangeRoot>();
            GameContext context = strangeRoot.GameContext;
            TutorialStateModel tutorialStateModel = context.injectionBinder.GetInstance<TutorialStateModel>();
            // Past the first tutorial, a current tutorial scene wins over the data-driven scene,
            // and "Visit" becomes "Home".
            if (!tutorialStateModel.IsFirstTutorialActive)
            {
                // assume relevant scene is returned from some code path anyway like it is below, from data
                string scene = TabTale.SceneManager.SceneManager.GetOpeningScene(this._openingScene);

                if (!tutorialStateModel.CurrentTutorialScene.IsNullOrEmpty())
                {
                    scene = tutorialStateModel.CurrentTutorialScene;
                }
                else if (scene == "Visit")
                {
                    scene = "Home";
                }
                return scene;
            }
			// While the first tutorial is active the configured opening scene is always used.
			return this._openingScene;
        }
	}
		
}
