/*
 * Connects a SceneController to the signal system. When the controller raises SceneStarted, it
 * dispatches the start signal with the current scene. The first transition-in end after Start
 * marks the scene ready. On destruction it unhooks both, dispatches the exit signal and marks the
 * scene not ready.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
	[RequireComponent(typeof(SceneController))]
	public class SceneStrangeBridge : strange.extensions.mediation.impl.View
	{
		[Inject]
		public StartSceneSignal startSceneSignal { get; set; }

		[Inject]
		public ExitSceneSignal exitSceneSignal { get; set; }

		[Inject]
		public ISceneManager sceneManager { get; set; }

		[Inject]
		public SceneTransitionInEndedSignal sceneTransitionInEndedSignal { get; set; }

		private SceneController _sceneController;

		protected override void Start()
		{
			base.Start();
			_sceneController = GetComponent<SceneController>();
			_sceneController.SceneStarted += DispatchStart;

			if(sceneTransitionInEndedSignal != null)
			{
				sceneTransitionInEndedSignal.AddListener(OnFadeInDone);
			}
		}

		void OnFadeInDone(string sceneId)
		{
			// Removes itself, so only the first fade-in end sets the ready flag.
			sceneTransitionInEndedSignal.RemoveListener(OnFadeInDone);
			sceneManager.IsCurrentSceneReady = true;
		}

		void DispatchStart()
		{
			startSceneSignal.Dispatch(sceneManager.CurrentScene);
		}

		protected override void OnDestroy()
		{
			// The null checks let teardown proceed when injection or Start has not set these
			// members.
			if(_sceneController!=null)
			{
				_sceneController.SceneStarted -= DispatchStart;
			}

			if(exitSceneSignal != null)
			{
				exitSceneSignal.Dispatch();
			}

			if(sceneTransitionInEndedSignal != null)
			{
				sceneTransitionInEndedSignal.RemoveListener(OnFadeInDone);
			}

			if(sceneManager != null)
			{
				sceneManager.IsCurrentSceneReady = false;
			}

			base.OnDestroy();
		}
	}
}
