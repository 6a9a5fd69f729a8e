using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TabTale.SceneManager;
using UnityEngine;

namespace TabTale.CityGirl
{
	/** 
  *  This controls the _Init scene, and is the driver of the initial opening animations
  */
	[RequireComponent(typeof(Animator))]
	public class IntroGirlController : BaseIntroGirlController 
	{
		public SkipButton skipButton;
		public float skipWait = 2.0f; //in secods - how long to wait before trying to skip gameinitializer

		private bool _skipEnabled = false; // we start with Skip not enabled
		/**
         * Holds the child presses to serve preserving the order of pressing 
         */
		private Queue<int> _buttonPresses = new Queue<int>();

		/// <summary>
		/// how long to wait for an animation to end
		/// </summary>
		public float waitForAnimationTimeout = 10;

		/// <summary>
		/// this event is fired when we receive an ack from gameInitializer on a button
		/// </summary>
		private event Action<int> ButtonSatisfied = (int i) => { };

		protected override void Awake() 
		{
			if (skipButton == null)
			{
				Logger.LogError(LoggerModules.InitSequence, "IntroGirl has no skip button!");
			}
			else
			{
				skipButton.gameObject.SetActive(false);
			}
			base.Awake();
		}

        /// <summary>
        /// triggered by the skip button - waits for skipWait seconds, and then calls for gameinitializer.Skip()
        /// </summary>
        public void OnSkipClicked()
		{
			StartCoroutine(WaitAndSkip());
		}

		private IEnumerator WaitAndSkip()
		{
			yield return new WaitForSeconds(skipWait);
			_gameInitializer.Skip();
		}

        /// <summary>
        /// goes to the gameinitializer to see if skipping is allowed.
        /// if yes - presents the skip button with gracefull animation
        /// </summary>
		private void CheckForSkipping()
		{
			// The _skipEnabled guard keeps the onClick listener from being added more than once.
			if (_gameInitializer.SkipEnabled && !_skipEnabled)
            {
				skipButton.gameObject.SetActive(true);
				skipButton.Enable();
				skipButton.Button.onClick.AddListener(OnSkipClicked);
				_skipEnabled = true;
			}
		}

		private IEnumerator MonitorSkipping()
		{
			while (true)
			{
				CheckForSkipping();
				// Polls every half second until skipping is offered once, then stops; the button
				// is never hidden again here.
				if (_skipEnabled)
				{
					yield break;
				}
				yield return new WaitForSeconds(0.5f);
			}
		}

        /// <summary>
        /// this is a peculiar feature, because we use a non - continuous animation but we don't want to blink, we can't rely
        /// on the freezeable approach, since in this specific animation, the last part is invoked in update and does not
        /// wait for us to return to an unfreeze-able action
        /// </summary>
		private void OnPreOpeningScene()
		{
			if (fadeOutTrigger != null)
			{
				fadeOutTrigger.OnToggle();
			}
			// Unsubscribes itself so the fade-out toggles at most once per subscription.
			_gameInitializer.PreOpeningScene -= OnPreOpeningScene;
		}

		private IEnumerator _Start()
		{
			// Yields one frame before reading GameApplication.GameInitializer, so the lookup runs
			// after other objects' Awake and Start have set it up.
			yield return null; // wait a frame, because Awake is pretty late

			if (skipButton == null)
			{
				Logger.LogWarning(LoggerModules.InitSequence, "IntroGirl has no Skip Button specified - Skipping the opening animation will not be possible");
			}
			else
			{
				_gameInitializer = GameApplication.GameInitializer;
				if (_gameInitializer == null)
				{
					Logger.LogWarning(LoggerModules.InitSequence, "IntroGirl found no GameInitializer");
				}
				else
				{
					StartSkipMonitoring();

					if (removals != null)
					{
						_gameInitializer.AddRemovals(removals);
					}
					_gameInitializer.PreOpeningScene += OnPreOpeningScene;
				}
			}
		}

		private void Start()
		{
			StartCoroutine(_Start());
		}

		public void StartSkipMonitoring()
		{
			StartCoroutine(MonitorSkipping());
		}

		/// <summary>
		/// threshold until BaseGameInitializer is listening
		/// </summary>
		/// <returns>The game initializer.</returns>
		private IEnumerator SignalGameInitializer()
		{
			var gameInitializer = GameApplication.GameInitializer;
			if (gameInitializer == null)
			{
				Logger.LogWarning(LoggerModules.GameApplication, "InitGirlController trying to interact with a non-exixstant GameInitializer!");
				yield break;
			}

			// Steps the initializer's coroutine inside this one so its yields stay on this
			// object's coroutine.
			IEnumerator ack = gameInitializer.SignalContinue();
			while (ack.MoveNext())
			{
				yield return ack.Current;
			}
		}


        /// <summary>
        /// this executes when the pointer reaches is at a freezeable point
        /// </summary>
		protected override void OnFreezablePointReached()
		{
			// Presses are served one per freezable point in the order they were queued; with none
			// pending the animation simply runs on.
			if (_buttonPresses.Count < 1)
			{
				// no pressesd buttons
				return;
			}
			int index = _buttonPresses.Dequeue();
			// Notifies waiters before signalling the initializer, so WaitOnButtonIndex ends as
			// soon as the point is reached, not after the ack.
			ButtonSatisfied(index);
			StartCoroutine(SignalGameInitializer());
		}

        /// <summary>
        /// wait on button and also wait for not more than 
        /// </summary>
        /// <returns>The on button index.</returns>
        /// <param name="index">Index.</param>
        /// <param name="timeout">Timeout.</param>
		private IEnumerator WaitOnButtonIndex(int index, float timeout)
		{
            bool buttonSatisfied = false;
            float startTime = Time.realtimeSinceStartup;

			Action<int> onButtonSatisfied = (int i) => 
			{
                if (i == index)
                {
                    buttonSatisfied = true;
                }
			};

            ButtonSatisfied += onButtonSatisfied; 

            // Uses realtimeSinceStartup so the timeout still runs out when timeScale is zero; with
            // a timeout of 10 the loop ends at most about 10 real seconds after it started.
            while ((Time.realtimeSinceStartup < (startTime + timeout)) && (!buttonSatisfied))
            {
                yield return null;
            }
            if (!buttonSatisfied)
            {
                Logger.LogWarning(LoggerModules.InitSequence, string.Format("timeout while waiting for animation after button {0}", index));
            }

            // Unsubscribes on both the timeout and the success path so handlers do not pile up on
            // ButtonSatisfied.
            ButtonSatisfied -= onButtonSatisfied;
        }


        /// <summary>
        /// we wait for the OS handler to inform us to start the tip
        /// </summary>
		public override IEnumerator OnButtonPressed(int buttonIndex)
		{
			// A button index already in the queue is not queued twice, but its caller still gets a
			// waiter, so repeated presses all end on the same acknowledgement.
			bool needToWait = !_buttonPresses.Contains(buttonIndex);
			if (!needToWait)
			{
				// it means this press is irrelevant 
			}
			else
			{
				_buttonPresses.Enqueue(buttonIndex);
			}
			// Always returns a waiter that finishes on its button's acknowledgement or after
			// waitForAnimationTimeout seconds, whichever comes first.
			return WaitOnButtonIndex(buttonIndex, waitForAnimationTimeout);
		}
	}


  
}
